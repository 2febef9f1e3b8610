/*
 * Shows a limited-time special reward pack with a countdown. While ads are still active it offers
 * pack 0: a coin amount with remove-ads and double-coin extras. When ads are disabled it offers
 * pack 1: a coin amount plus up to one locked reward-only decoration and one locked reward-only
 * gun. MainFuction picks the items and sets the item count that chooses a one-, two- or three-slot
 * layout. It then writes the picks into pack 1 and starts TimerTick from that pack's claim timer.
 * The static decorateGroupIndex moves through the six decoration groups across openings, one group
 * searched per opening.
 */
namespace QuavaVan
{
    using UnityEngine;
    using DG.Tweening;
    using UnityEngine.UI;
    using UnityEngine.SceneManagement;

    public class SpecialRewardContext : BaseContext
    {
        public SpecialRewardContext() : base(UIType.SpecialRewardMenu) { }
    }

    public class SpecialRewardView : BaseView
    {
        public Transform coinTransform;
        public Transform removeAdsTransform;
        public Transform doubleCoinTransform;
        public Transform unlockPlayerTransform;
        public Transform unlockGunTransform;

        public Transform plus1Transform;
        public Transform plus2Transform;
        public Text timeLimitText;
        public ButtonIab iabButton;
        /// <summary>
        /// Three-slot layout x positions are -250, -125, 0, 125, 250 for item, plus, item, plus,
        /// item. The two-slot layout uses -150, 0, 150, and a lone coin pack sits at 0. All rows
        /// share posY.
        /// </summary>
        float pos0 = 0f;
        float pos_plus0 = 0f;
        float pos1 = -150f;
        float pos_plus1 = -125f;
        float pos2 = 150f;
        float pos3 = -250f;
        float pos4 = 0f;
        float pos_plus2 = 125f;
        float pos5 = 250f;
        float posY = 21f;
        /// <summary>
        /// Counted down by one on each TimerTick, which runs once a second.
        /// </summary>
        int timeLeft;
        /// <summary>
        /// -1 means no decoration or gun was picked. itemCount starts at 1 for the coin pack and
        /// adds one per pick.
        /// </summary>
        int decorateId=-1;
        int gunId=-1;
        int itemCount = 1;
        DecorateType decorateType;
        /// <summary>
        /// Static, so the next decoration group to search survives closing and reopening and is
        /// shared by every instance.
        /// </summary>
        static int decorateGroupIndex=0;
        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);

            // On the first entry the mask is created and the view is placed just above it. The
            // pick fields still hold their initial values then.
            if (mask == null)
            {
                mask = UIMask.Create(maskColor);
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
            }
            else
            {
                mask.gameObject.SetActive(true);
                // On reentry the old countdown is stopped, the items shown last time are hidden
                // and the picks reset so a second timer does not run and items are chosen and laid
                // out anew.
                CancelInvoke("TimerTick");
                foreach (Transform t in new Transform[] { coinTransform, removeAdsTransform, doubleCoinTransform, unlockPlayerTransform, unlockGunTransform, plus1Transform, plus2Transform })
                {
                    t.gameObject.SetActive(false);
                }

                decorateId = -1;
                gunId = -1;
                itemCount = 1;
            }
            // Items are chosen and laid out on every entry, after any reset above.
            MainFuction();
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
            BaseView.isReward = true;
        }

        public override void OnPause(BaseContext context)
        {
            // Pause and resume only call the base, leaving the view and its mask shown.
            base.OnPause(context);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        public void ReturnCallBack()
        {
            QuameVik.AudioManager.Instance.PlayTone(QuameVik.ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Pop();
        }

        void MainFuction()
        {
            SpecialReward[] rewardPackArray = DataCenter.Instance.GameData.specialRewardPackArray;
            // While ads are active, pack 0 is shown in the three-slot layout with its own
            // SpecialReward1 timer.
            if (!PluginManager.Instance.AdsDisable)
            {
                coinTransform.gameObject.SetActive(true);
                coinTransform.Find("name" + "/Text").GetComponent<Text>().text = rewardPackArray[0].coinCost + string.Empty;
                coinTransform.localPosition = new Vector3(pos3, posY, 0);
                plus1Transform.gameObject.SetActive(true);
                plus1Transform.localPosition = new Vector3(pos_plus1, posY, 0);
                removeAdsTransform.gameObject.SetActive(true);
                removeAdsTransform.localPosition = new Vector3(pos4, posY, 0);
                plus2Transform.gameObject.SetActive(true);
                plus2Transform.localPosition = new Vector3(pos_plus2, posY, 0);
                doubleCoinTransform.gameObject.SetActive(true);
                doubleCoinTransform.localPosition = new Vector3(pos5, posY, 0);
                iabButton.Init(rewardPackArray[0]);
                ClaimTimer ct = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.SpecialReward1);
                timeLeft = ct.GetTimeToClaim();
                // An expired timer is claimed and read again, so the countdown starts from the
                // value after claiming rather than zero or below.
                if (timeLeft <= 0)
                {
                    ct.Claim();
                    timeLeft = ct.GetTimeToClaim();
                }

                // The first tick is scheduled with no delay, and each tick then reschedules itself
                // one second later.
                Invoke("TimerTick", 0f);
            }
            else
            {
                DecorateObject[] dArray = null;
                // Only the single decoration group chosen by decorateGroupIndex is searched on
                // this opening.
                switch (decorateGroupIndex)
                {
                    case 0:
                        dArray=DataCenter.Instance.GameData.DecorateCollection.hairArray;
                        GetDecorateId(dArray);
                    break;

                    case 1:
                        dArray=DataCenter.Instance.GameData.DecorateCollection.upClothArray;
                        GetDecorateId(dArray);
                    break;

                    case 2:
                        dArray=DataCenter.Instance.GameData.DecorateCollection.pantsArray;
                        GetDecorateId(dArray);
                    break;

                    case 3:
                        dArray=DataCenter.Instance.GameData.DecorateCollection.shoseArray;
                        GetDecorateId(dArray);
                    break;

                    case 4:
                        dArray=DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray;
                        GetDecorateId(dArray);
                    break;

                    case 5:
                        dArray=DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray;
                        GetDecorateId(dArray);
                    break;
                }
                GunInfo[] gArray = DataCenter.Instance.GameData.gunInfoArray;
                // Picks the first gun that is locked and reward-only. gunId stores its id, which
                // is later used as an index into gArray, so ids must match array positions.
                for (int i = 0; i < gArray.Length; i++)
                {
                    if((!gArray[i].unlock)&&(gArray[i].forReward))
                    {
                        gunId=gArray[i].id;
                        itemCount++;
                        break;
                    }
                }

                // itemCount picks the layout: 1 is the coin pack alone, 2 is coin plus one item,
                // and 3 is coin plus a decoration and a gun.
                switch (itemCount)
                {
                    //只有金币礼包
                    case 1:
                        coinTransform.gameObject.SetActive(true);
                        coinTransform.Find("name" + "/Text").GetComponent<Text>().text = rewardPackArray[1].coinCost + string.Empty;
                        coinTransform.localPosition = new Vector3(pos0, posY, 0);
                        break;

                    case 2:
                        coinTransform.gameObject.SetActive(true);
                        coinTransform.Find("name" + "/Text").GetComponent<Text>().text = rewardPackArray[1].coinCost + string.Empty;
                        coinTransform.localPosition = new Vector3(pos1, posY, 0);
                        plus1Transform.gameObject.SetActive(true);
                        plus1Transform.localPosition = new Vector3(pos_plus0, posY, 0);
                        //解锁person物品
                        if (decorateId >= 0)
                        {
                            // With two items the decoration takes the second slot if one was
                            // picked. Otherwise the gun does, since both being set would make
                            // itemCount 3.
                            unlockPlayerTransform.gameObject.SetActive(true);
                            unlockPlayerTransform.Find("name" + "/Text").GetComponent<Text>().text = dArray[decorateId].name;
                            unlockPlayerTransform.Find("bg"+"/profile").GetComponent<Image>().sprite = dArray[decorateId].profileSprite;
                            unlockPlayerTransform.localPosition = new Vector3(pos2,posY,0);
                        }
                        //解锁guun物品
                        else if (gunId >= 0)
                        {
                            unlockGunTransform.gameObject.SetActive(true);
                            unlockGunTransform.Find("name" + "/Text").GetComponent<Text>().text = gArray[gunId].name;
                            unlockGunTransform.Find("bg"+"/profile").GetComponent<Image>().sprite = gArray[gunId].profileSprite;
                            unlockGunTransform.localPosition = new Vector3(pos2,posY,0);
                        }
                        else
                        {
                            // With neither id set, the layout falls back to a single centered coin
                            // pack.
                            coinTransform.localPosition = new Vector3(pos0, posY, 0);
                            plus1Transform.gameObject.SetActive(false);
                        }
                        break;

                    case 3:
                        coinTransform.gameObject.SetActive(true);
                        coinTransform.Find("name" + "/Text").GetComponent<Text>().text = rewardPackArray[1].coinCost + string.Empty;
                        coinTransform.localPosition = new Vector3(pos3, posY, 0);
                        plus1Transform.gameObject.SetActive(true);
                        plus1Transform.localPosition = new Vector3(pos_plus1, posY, 0);
                        //让两个物品出现
                        unlockPlayerTransform.gameObject.SetActive(true);
                        // Both ids are set in this case, so both lookups are in range.
                        unlockPlayerTransform.Find("name" + "/Text").GetComponent<Text>().text = dArray[decorateId].name;
                        unlockPlayerTransform.Find("bg"+"/profile").GetComponent<Image>().sprite = dArray[decorateId].profileSprite;
                        unlockPlayerTransform.localPosition = new Vector3(pos4,posY,0);
                        plus2Transform.gameObject.SetActive(true);
                        plus2Transform.localPosition = new Vector3(pos_plus2,posY,0);
                        unlockGunTransform.gameObject.SetActive(true);
                        unlockGunTransform.Find("name" + "/Text").GetComponent<Text>().text = gArray[gunId].name;
                        unlockGunTransform.Find("bg"+"/profile").GetComponent<Image>().sprite = gArray[gunId].profileSprite;
                        unlockGunTransform.localPosition = new Vector3(pos5,posY,0);
                        break;
                }
                // The picks, including -1 for none, are written into pack 1 before it is passed to
                // iabButton.Init.
                rewardPackArray[1].DecorateObject.id=decorateId;
                rewardPackArray[1].DecorateObject.type = decorateType;
                rewardPackArray[1].gunId = gunId;
                iabButton.Init(rewardPackArray[1]);

                // Pack 1 counts down on its own SpecialReward2 timer.
                ClaimTimer ct = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.SpecialReward2);
                timeLeft = ct.GetTimeToClaim();
                if (timeLeft <= 0)
                {
                    ct.Claim();
                    timeLeft = ct.GetTimeToClaim();
                }
                Invoke("TimerTick", 0f);
            }            
        }

        void TimerTick()
        {
            // Decrements before displaying. With timeLeft at 3, the text shows 2, then 1, then 0,
            // and the ticks stop.
            int time = --this.timeLeft;

            if (time <= 0)
            {
                timeLimitText.text = Utility.GetFormatTime(0);
            }
            else
            {
                timeLimitText.text = Utility.GetFormatTime(time);
                Invoke("TimerTick", 1f);
            }
        }

        /// <summary>
        /// Records the first locked reward item and counts it. Without a match decorateGroupIndex moves to the
        /// next group, so the next opening can look there.
        /// </summary>
        int GetDecorateId(DecorateObject[] dArray)
        {
            for (int i = 0; i < dArray.Length; i++)
            {
                //item上锁且需获得奖励解锁
                if ((!dArray[i].unlock) && (dArray[i].forReward))
                {
                    decorateType = dArray[i].type;
                    decorateId = i;
                    itemCount++;
                    break;
                }
            }
            // decorateId is -1 at entry, so it is still -1 here only when nothing matched. The
            // group index then advances and wraps, e.g. from 5 to 0.
            if (decorateId < 0)
            {
                decorateGroupIndex = (decorateGroupIndex + 1) % 6;
            }
            return decorateId;
        }
    }
}
