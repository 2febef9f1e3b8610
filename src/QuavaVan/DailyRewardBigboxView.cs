/*
 * Shows a daily reward popup that grants today's coin amount and, when the game data still has
 * them, one locked outfit piece and one locked gun that are marked for reward. OnEnter clears the
 * picks left from an earlier showing. Init then chooses the items and lays out the coin, the plus
 * signs and the reward icons. The claim button's handler grants whatever Init stored. Init and
 * GetDecorateId share itemCount, rewardDecorateId, dType and decorateFound: outfit categories are
 * searched in a fixed order, hair first, and the first hit ends the search. itemCount, from 1 to
 * 3, selects one of three layouts centered on x 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuameVik;

namespace QuavaVan
{
    public class DailyRewardBigboxView : BaseView
    {
        public Transform bgTransform;
        public Transform coinTransform;
        public Transform unlockGunTransform;
        public Transform unlockPlayerTransform;
        public Transform plus1Transform;
        public Transform plus2Transform;
        public UnityEngine.UI.Button cliamButton;

        /// <summary>
        /// posY, pos0, pos_plus0 and pos4 are not assigned in this file, so they stay 0: every row
        /// sits at y 0 and the middle element of each layout sits at x 0.
        /// </summary>
        private float posY;
        private float pos0;

        /// <summary>
        /// X positions for the two-item layout: the coin sits at -200, the plus sign at 0
        /// (pos_plus0) and the reward icon at 200.
        /// </summary>
        private float pos1 = -200f;
        private float pos2 = 200f;
        /// <summary>
        /// X positions for the three-item layout: coin at -370, plus at -200, outfit at 0, plus at
        /// 200 and gun at 370, so the row is symmetric about 0.
        /// </summary>
        private float pos3 = -370f;
        private float pos_plus0;
        private float pos_plus1 = -200;
        private float pos_plus2 = 200;
        private float pos4;
        private float pos5 = 370;

        /// <summary>
        /// Category of the chosen outfit piece. GetDecorateId writes it and the claim handler reads
        /// it to pick the unlock call.
        /// </summary>
        private DecorateType dType;

        private int decorateId = -1;
        private int gunId = -1;
        /// <summary>
        /// Starts at 1 for the coin reward and gains 1 for a found outfit and 1 for a found gun, so
        /// Init sees 1, 2 or 3.
        /// </summary>
        private int itemCount = 1;

        /// <summary>
        /// These are the values the claim handler grants; -1 in either id means no item of that
        /// kind was found.
        /// </summary>
        private int rewardCoinCount;
        private int rewardDecorateId;
        private int rewardGunId;
        /// <summary>
        /// Set once an outfit is found, so Init skips the remaining categories.
        /// </summary>
        private bool decorateFound;

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);
            if (mask == null)
            {
                // On first entry this creates the dimming mask and moves the view one sibling
                // index above it, so the mask draws behind the popup.
                mask = UIMask.Create(maskColor);
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
            }
            else
            {
                mask.gameObject.SetActive(true);
                // Reused view: the picks are reset before Init, or itemCount would keep growing
                // past 3 and decorateFound would skip the outfit search.
                decorateId = -1;
                gunId = -1;
                itemCount = 1;
                decorateFound = false;
            }
            //开始
            Init();
            // Started after Init. OnExit kills it with DOKill, which ends the self-restarting
            // loop.
            BgRotate();

            // Clears listeners left from an earlier showing, so a single click grants the rewards
            // only once.
            cliamButton.onClick.RemoveAllListeners();
            cliamButton.onClick.AddListener(delegate ()
              {
                  AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                  // The handler removes itself on the first click, so repeated clicks during the
                  // one-second delay grant nothing more.
                  cliamButton.onClick.RemoveAllListeners();
                  // Coins are added whether or not an outfit or gun was found.
                  DataCenter.Instance.CurrentProfile.CoinCount += rewardCoinCount;//加金币        
                  if (rewardDecorateId >= 0)
                  {
                      // Each case passes dType through unchanged. A type that is not listed skips
                      // the unlock, but the achievement below is still counted.
                      switch (this.dType)
                      {
                          case DecorateType.Hair:
                              DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.Hair, rewardDecorateId);
                              break;
                          case DecorateType.UpperCloth:
                              DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.UpperCloth, rewardDecorateId);
                              break;
                          case DecorateType.Pants:
                              DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.Pants, rewardDecorateId);
                              break;
                          case DecorateType.Shose:
                              DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.Shose, rewardDecorateId);
                              break;
                          case DecorateType.EyeDecorate:
                              DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.EyeDecorate, rewardDecorateId);
                              break;
                          case DecorateType.MouthDecorate:
                              DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.MouthDecorate, rewardDecorateId);
                              break;
                          default:
                              break;
                      }
                      DataCenter.Instance.AddAchievement(AchievementType.FashionInsider, 1);//加成就
                  }

                  if (rewardGunId >= 0)
                  {
                      DataCenter.Instance.UnlockObject(ObjectType.Gun, DecorateType.none, rewardGunId);
                      DataCenter.Instance.AddAchievement(AchievementType.WeaponMaster, 1);//加成就
                  }
                  // Closes the popup one second after claiming by popping the context stack in
                  // ReturnCallBack.
                  Invoke("ReturnCallBack", 1);
              });
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            gameObject.SetActive(false);
            // Relies on OnEnter having created mask first.
            mask.gameObject.SetActive(false);
            // Kills the background spin so that its OnComplete no longer restarts it.
            bgTransform.DOKill();
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        public void ReturnCallBack()
        {
            Singleton<ContextManager>.Instance.Pop();
        }

        /// <summary>
        /// Spins the background 360 degrees over 100 seconds and restarts itself on completion, so
        /// it loops until the view exits.
        /// </summary>
        private void BgRotate()
        {
            bgTransform.DORotate(Vector3.forward * 360, 100, RotateMode.FastBeyond360).OnComplete(delegate ()
            {
                BgRotate();
            });
        }


        public void Init()
        {
            //装饰品
            rewardDecorateId = -1;
            DecorateObject[] dArray = null;
            // A category is searched only while nothing has been found. dArray therefore ends as
            // the array that holds the found piece, and cases 2 and 3 index it with
            // rewardDecorateId.
            if (!decorateFound)
            {
                dArray = DataCenter.Instance.GameData.DecorateCollection.hairArray;
                GetDecorateId(dArray);
            }
            if (!decorateFound)
            {
                dArray = DataCenter.Instance.GameData.DecorateCollection.upClothArray;
                GetDecorateId(dArray);
            }
            if (!decorateFound)
            {
                dArray = DataCenter.Instance.GameData.DecorateCollection.pantsArray;
                GetDecorateId(dArray);
            }
            if (!decorateFound)
            {
                dArray = DataCenter.Instance.GameData.DecorateCollection.shoseArray;
                GetDecorateId(dArray);
            }
            if (!decorateFound)
            {
                dArray = DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray;
                GetDecorateId(dArray);
            }
            if (!decorateFound)
            {
                dArray = DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray;
                GetDecorateId(dArray);
            }
            
            rewardGunId = -1;
            GunInfo[] gunInfoArray = DataCenter.Instance.GameData.gunInfoArray;
            // Takes the first gun that is still locked and marked for reward, and stores its id
            // field in rewardGunId.
            for (int i = 0; i < gunInfoArray.Length; i++)
            {
                if (!gunInfoArray[i].unlock && gunInfoArray[i].forReward)
                {
                    rewardGunId = gunInfoArray[i].id;
                    itemCount++;
                    break;
                }
            }
            // Example: an outfit is found but no gun, so itemCount is 2. The coin goes to -200,
            // the plus sign to 0 and the outfit icon to 200.
            switch (itemCount)
            {
                // Coin only: the coin is centered at x 0 and every other element is hidden.
                case 1:
                    // The coin amount comes from the daily gift entry at index
                    // LeftCornerView.today.
                    rewardCoinCount = DataCenter.Instance.GameData.dailyGiftInfoArray[LeftCornerView.today].coinCount;
                    coinTransform.gameObject.SetActive(true);
                    coinTransform.Find("name").GetComponent<Text>().text = rewardCoinCount + "";
                    coinTransform.localPosition = new Vector3(pos0, posY, 0);

                    unlockPlayerTransform.gameObject.SetActive(false);
                    unlockGunTransform.gameObject.SetActive(false);
                    plus1Transform.gameObject.SetActive(false);
                    plus2Transform.gameObject.SetActive(false);
                    break;
                case 2:
                    rewardCoinCount = DataCenter.Instance.GameData.dailyGiftInfoArray[LeftCornerView.today].coinCount;
                    coinTransform.gameObject.SetActive(true);
                    coinTransform.Find("name").GetComponent<Text>().text = rewardCoinCount + "";
                    coinTransform.localPosition = new Vector3(pos1, posY, 0);
                    plus1Transform.gameObject.SetActive(true);
                    plus1Transform.localPosition = new Vector3(pos_plus0, posY, 0);
                    plus2Transform.gameObject.SetActive(false);
                    // Two items means exactly one of outfit or gun was found; rewardDecorateId
                    // tells which one.
                    if (rewardDecorateId >= 0)
                    {
                        unlockPlayerTransform.gameObject.SetActive(true);
                        unlockPlayerTransform.Find("profile").GetComponent<Image>().sprite = dArray[rewardDecorateId].profileSprite;
                        unlockPlayerTransform.localPosition = new Vector3(pos2, posY, 0);
                        unlockGunTransform.gameObject.SetActive(false);
                    }
                    else
                    {
                        unlockGunTransform.gameObject.SetActive(true);
                        unlockGunTransform.Find("name").GetComponent<Text>().text = gunInfoArray[rewardGunId].name;
                        unlockGunTransform.Find("profile").GetComponent<Image>().sprite = gunInfoArray[rewardGunId].profileSprite;
                        unlockGunTransform.localPosition = new Vector3(pos2, posY, 0);
                        unlockPlayerTransform.gameObject.SetActive(false);
                    }
                    break;
                // Three items means both were found, so both icons are filled in and shown, with a
                // plus sign before each.
                case 3:
                    rewardCoinCount = DataCenter.Instance.GameData.dailyGiftInfoArray[LeftCornerView.today].coinCount;
                    coinTransform.gameObject.SetActive(true);
                    coinTransform.Find("name").GetComponent<Text>().text = rewardCoinCount + "";
                    coinTransform.localPosition = new Vector3(pos3, posY, 0);
                    plus1Transform.gameObject.SetActive(true);
                    plus1Transform.localPosition = new Vector3(pos_plus1, posY, 0);
                    unlockPlayerTransform.gameObject.SetActive(true);
                    unlockPlayerTransform.Find("profile").GetComponent<Image>().sprite = dArray[rewardDecorateId].profileSprite;
                    unlockPlayerTransform.localPosition = new Vector3(pos4, posY, 0);
                    plus2Transform.gameObject.SetActive(true);
                    plus2Transform.localPosition = new Vector3(pos_plus2, posY, 0);
                    unlockGunTransform.gameObject.SetActive(true);
                    unlockGunTransform.Find("name").GetComponent<Text>().text = gunInfoArray[rewardGunId].name;
                    unlockGunTransform.Find("profile").GetComponent<Image>().sprite = gunInfoArray[rewardGunId].profileSprite;
                    unlockGunTransform.localPosition = new Vector3(pos5, posY, 0);
                    break;
            }
        }


        /// <summary>
        /// Sets decorateFound, dType and the index of the first piece that is still locked and marked for
        /// reward, and adds one to itemCount. With no match, rewardDecorateId stays -1 and nothing
        /// else changes.
        /// </summary>
        private int GetDecorateId(DecorateObject[] dArray)
        {
            // Stops at the first match and skips earlier entries that are already unlocked or not
            // marked for reward.
            for (int i = 0; i < dArray.Length; i++)
            {
                if (!dArray[i].unlock && dArray[i].forReward)
                {
                    rewardDecorateId = i;
                    itemCount++;
                    dType = dArray[i].type;
                    decorateFound = true;
                    break;
                }
            }
            // With no match, this returns the -1 that Init set before the search.
            return rewardDecorateId;
        }
    }
}
