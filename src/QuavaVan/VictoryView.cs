/*
 * Shows the end-of-level results for the current map's mode, filling statistics rows from
 * DataCenter's GameStatistic and adding the map's coin reward to the current profile. Normal and
 * Boss show kills, deaths, both ratios, props and score, and may award ShootingMaster. Target
 * shows targets, hit ratio and points, while OnlyBoom omits the hit ratio. Close, quit and the
 * watch-ads button all clear the context stack and load the home scene, and the ads path first
 * sets the static watchAdsFreeChest flag. Exit destroys the view and its mask.
 */
using UnityEngine;
using UnityEngine.UI;
using QuameVik;

namespace QuavaVan
{
    public class VictoryView : BaseView
    {
        public GameObject killObject;
        public GameObject deadObject;
        public GameObject KillDeathRatioObject;
        public GameObject bulletHitRatioObject;
        public GameObject propsObject;
        public GameObject scoreObject;

        public GameObject targetsObject;
        public GameObject bulletHitObj;
        public GameObject pointObject;



        public Text killText;
        public Text deadText;
        public Text KillDeathRatioText;
        public Text bulletHitRatioText;
        public Text props;
        public Text score;

        public Text targetsText;
        public Text bulletHitText;
        public Text pointText;

        public ButtonWatchAds watchAdsButton;
        public Button closeButton;
        public Button quitButton;

        public Animator boxAnimator;
        public Text coinText;
        /// <summary>
        /// Static, so the value stays readable after OnExit destroys this view. Within this class,
        /// OnEnter resets it to false and only FreeChestCallBack sets it true.
        /// </summary>
        public static bool watchAdsFreeChest = false;
        public override void OnEnter(BaseContext context)
        {
            watchAdsFreeChest = false;
            base.OnEnter(context);
            gameObject.SetActive(true);
            if (mask == null)
            {
                mask = UIMask.Create(maskColor);
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
            }
            else
            {
                mask.gameObject.SetActive(true);
            }

            boxAnimator.Play("victory");
            // Close and quit behave the same: they play a click and then return to the home scene.
            closeButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                ReturnMainMenuCallBack();
            });

            quitButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                ReturnMainMenuCallBack();
            });
            
            // The label comes from localization key 98, and the callback leads to
            // FreeChestCallBack.
            watchAdsButton.Init(LTLocalization.GetText("98"), () => { this.FreeChestCallBack(); });

            // levelMod holds one value, so at most one of the three mode blocks runs. Any other
            // mode activates no rows and credits no coins.
            if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Normal || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Boss)
            {
                killObject.SetActive(true);
                deadObject.SetActive(true);
                KillDeathRatioObject.SetActive(true);
                bulletHitRatioObject.SetActive(true);
                propsObject.SetActive(true);
                scoreObject.SetActive(true);

                killText.text = "" + DataCenter.Instance.GameStatistic.Kill;
                deadText.text = "" + DataCenter.Instance.GameStatistic.Dead;
                int kill = DataCenter.Instance.GameStatistic.Kill;
                int dead = DataCenter.Instance.GameStatistic.Dead;
                // Zero deaths count as one so the division stays finite. With "N" formatting at
                // two decimals, 7 kills and 0 deaths show 700.00%, and 12 kills and 4 deaths show
                // 300.00%.
                if (dead == 0)
                    dead = 1;
                KillDeathRatioText.text = ((float)kill / dead * 100).ToString("N") + "%";

                int bulletHit = DataCenter.Instance.GameStatistic.BulletHit;
                int bullet = DataCenter.Instance.GameStatistic.Bullets;
                // Zero shots count as one, which gives 0.00% when there are no hits; for example,
                // 30 hits from 40 bullets shows 75.00%.
                if (bullet == 0)
                    bullet = 1;
                bulletHitRatioText.text = ((float)bulletHit / bullet * 100).ToString("N") + "%";

                // A hit ratio of at least one half adds one to ShootingMaster, so 20 hits from 40
                // bullets qualifies. Only Normal and Boss check this.
                if (((float)bulletHit / bullet) >= 0.5f)
                {
                    DataCenter.Instance.AddAchievement(AchievementType.ShootingMaster, 1);
                }
                props.text = "" + (DataCenter.Instance.GameStatistic.Props);
                // The score row and the coin text both show the map's coinReward, which is then
                // added to the profile's coin total.
                score.text = "" + (DataCenter.Instance.CurrentMapData.coinReward);

                coinText.text = "" + DataCenter.Instance.CurrentMapData.coinReward;
                // The Normal and Boss branches add the same coinReward.
                if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Normal)
                {
                    DataCenter.Instance.CurrentProfile.CoinCount += DataCenter.Instance.CurrentMapData.coinReward;
                }
                else
                {
                    DataCenter.Instance.CurrentProfile.CoinCount += DataCenter.Instance.CurrentMapData.coinReward;
                }
            }
            if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Target)
            {
                targetsObject.SetActive(true);
                bulletHitObj.SetActive(true);
                pointObject.SetActive(true);
                targetsText.text = "" + DataCenter.Instance.CurrentMapData.targetAmout;
                pointText.text = "" + DataCenter.Instance.CurrentMapData.coinReward;
                int bulletHit = DataCenter.Instance.GameStatistic.BulletHit;
                int bullet = DataCenter.Instance.GameStatistic.Bullets;
                if (bullet == 0)
                    bullet = 1;
                // Uses the same zero-shot guard and percentage format as the Normal and Boss
                // ratio.
                bulletHitText.text = ((float)bulletHit / bullet * 100).ToString("N") + "%";

                coinText.text = "" + DataCenter.Instance.CurrentMapData.coinReward;
                DataCenter.Instance.CurrentProfile.CoinCount += DataCenter.Instance.CurrentMapData.coinReward;

            }
            // OnlyBoom activates kill, death, ratio, props and score rows but not the hit-ratio
            // row, and it grants no ShootingMaster.
            if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.OnlyBoom)
            {
                killObject.SetActive(true);
                deadObject.SetActive(true);
                KillDeathRatioObject.SetActive(true);
                propsObject.SetActive(true);
                scoreObject.SetActive(true);

                killText.text = "" + DataCenter.Instance.GameStatistic.Kill;
                deadText.text = "" + DataCenter.Instance.GameStatistic.Dead;
                int kill = DataCenter.Instance.GameStatistic.Kill;
                int dead = DataCenter.Instance.GameStatistic.Dead;
                if (dead == 0)
                    dead = 1;
                KillDeathRatioText.text = ((float)kill / dead * 100).ToString("N") + "%";

                props.text = "" + (DataCenter.Instance.GameStatistic.Props);
                score.text = "" + (DataCenter.Instance.CurrentMapData.coinReward);

                coinText.text = "" + DataCenter.Instance.CurrentMapData.coinReward;
                DataCenter.Instance.CurrentProfile.CoinCount += DataCenter.Instance.CurrentMapData.coinReward;
            }
        }
        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            // Unlike the hiding popups, exit destroys both the view and its mask.
            Destroy(gameObject);
            Destroy(mask.gameObject);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        public void ReturnMainMenuCallBack()
        {
            Singleton<ContextManager>.Instance.ClearStack();
            SceneLoader.Instance.LoadHomeScene();
        }
        public void FreeChestCallBack()
        {
            // The flag is set before the home scene load begins.
            watchAdsFreeChest = true;
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.ClearStack();
            SceneLoader.Instance.LoadHomeScene();
        }
    }
}
