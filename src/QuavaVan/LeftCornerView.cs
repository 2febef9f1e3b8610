/*
 * Seven-day daily gift panel driven by the DailyGift ClaimTimer. OnEnter marks the days already
 * claimed in the current cycle, moves the selection frame onto the next day and labels the
 * remaining days with their coin counts from dailyGiftInfoArray. The claim button works only when
 * the timer is ready. Claiming either adds that day's coins and calls MoveToNextDay at once, or,
 * for day indexes 5 and 6, pushes the big-box reward and leaves MoveToNextDay to OnResume.
 * MoveToNextDay records the claim, slides the frame on and closes the panel after the tween.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using QuameVik;

namespace QuavaVan
{
    public class LeftCornerView : BaseView
    {
        public Button claimButton;
        public Transform xuanZhongKuangTransform;
        public Transform[] daysTransformArray;

        /// <summary>
        /// Cycle length; daysTransformArray and dailyGiftInfoArray are indexed 0 to 6, so both need
        /// at least seven entries.
        /// </summary>
        private int maxDailyGiftDay = 7;
        /// <summary>
        /// ContinuePeriods captured at claim time and reused by OnResume to finish the claim.
        /// </summary>
        private int tempDays = 0;
        /// <summary>
        /// Zero-based index of the day being claimed, set by the claim handler; being static, it is
        /// shared by all instances.
        /// </summary>
        public static int today = 0;

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            this.gameObject.SetActive(true);
            if (mask == null)
            {
                mask = UIMask.Create(maskColor);
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
            }
            else
            {
                mask.gameObject.SetActive(true);
            }

            ClaimTimer claimTimer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            claimTimer.Refresh();
            int days = claimTimer.ContinuePeriods;
            // For example, ContinuePeriods 3 marks indexes 0 to 3 as claimed and highlights 4, 6
            // becomes -1 so nothing is marked and index 0 is highlighted, and 7 gives 0 and
            // highlights 1. For non-negative ContinuePeriods the highlighted index equals
            // (ContinuePeriods + 1) % 7, the today value used on claim.
            days %= maxDailyGiftDay;
            if (days >= maxDailyGiftDay - 1)
            {
                days = -1;
            }

            DailyGiftInfo[] dailyGiftInfoArray = DataCenter.Instance.GameData.dailyGiftInfoArray;

            for (int i = 0; i < maxDailyGiftDay; i++)
            {
                DailyGiftInfo info = dailyGiftInfoArray[i];
                if (i <= days)
                {
                    daysTransformArray[i].Find("claimtxt").GetComponent<Text>().text = LTLocalization.GetText((11) + string.Empty);
                    daysTransformArray[i].Find("tickday").gameObject.SetActive(true);
                    daysTransformArray[i].Find("count").gameObject.SetActive(false);
                }
                else if (i == days + 1)
                {
                    xuanZhongKuangTransform.localPosition = daysTransformArray[i].localPosition;
                    daysTransformArray[i].Find("tickday").gameObject.SetActive(false);
                    // The claim label is set only when the timer is ready; otherwise the cell
                    // keeps whatever text it had.
                    if (claimTimer.IsReady)
                    {
                        daysTransformArray[i].Find("claimtxt").GetComponent<Text>().text = LTLocalization.GetText((10) + string.Empty);
                    }
                    if (!info.freeChest)
                    {
                        daysTransformArray[i].Find("count").GetComponent<Text>().text = info.coinCount + string.Empty;
                    }
                    else
                    {
                        daysTransformArray[i].Find("count").GetComponent<Text>().text = info.coinCount + LTLocalization.GetText((126) + string.Empty) + " +" + LTLocalization.GetText((12) + string.Empty);
                    }
                }
                else
                {
                    // Upcoming days take label key 127 + i, for example key 131 for index 4.
                    daysTransformArray[i].Find("claimtxt").GetComponent<Text>().text = LTLocalization.GetText((127 + i) + string.Empty);
                    daysTransformArray[i].Find("tickday").gameObject.SetActive(false);
                    if (!info.freeChest)
                    {
                        daysTransformArray[i].Find("count").GetComponent<Text>().text = info.coinCount + string.Empty;
                    }
                    else
                    {
                        daysTransformArray[i].Find("count").GetComponent<Text>().text = info.coinCount + LTLocalization.GetText((126) + string.Empty) + " +" + LTLocalization.GetText((12) + string.Empty);
                    }
                }
            }


            if (!claimTimer.IsReady)
            {
                var claimButtonImage = claimButton.GetComponent<Image>();
                // This halves the RGB of the current color and keeps alpha, turning white into mid
                // grey, and disabling the Button stops its onClick from firing.
                claimButtonImage.color = claimButtonImage.color * new Color(0.5f, 0.5f, 0.5f, 1.0f);
                claimButton.enabled = false;
            }
            else
            {
                claimButton.enabled = true;
                claimButton.onClick.RemoveAllListeners();
                claimButton.onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                    // Disabled first so that a second tap cannot claim again while the reward is
                    // processed.
                    claimButton.enabled = false;
                    xuanZhongKuangTransform.GetComponent<Animator>().Play("stop");
                    tempDays = claimTimer.ContinuePeriods;
                    today = (tempDays + 1) % maxDailyGiftDay;
                    isReward = true;
                    // Big-box days add no coins here; OnResume finishes the claim when this view
                    // resumes after the pushed big-box context.
                    if (today == 5 || today == 6)
                    {
                        DailyGiftBigboxCallBack();
                    }
                    else
                    {
                        // Coins come from the entry at today, the same index that was highlighted
                        // on entry.
                        DataCenter.Instance.CurrentProfile.CoinCount += dailyGiftInfoArray[today].coinCount;
                        MoveToNextDay(tempDays);
                    }
                });
            }
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            this.gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
            this.gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }


        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
            this.gameObject.SetActive(true);
            mask.gameObject.SetActive(true);
            // Each resume calls MoveToNextDay with tempDays, which records a claim and closes the
            // panel; this completes the big-box path.
            MoveToNextDay(tempDays);
        }

        public void ReturnCallBack()
        {
            Singleton<ContextManager>.Instance.Pop();
        }
        public void DailyGiftBigboxCallBack()
        {
            Singleton<ContextManager>.Instance.Push(new DailyRewardBigboxContext());
        }

        private void MoveToNextDay(int currentDay)
        {
            ClaimTimer claimTimer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            // The frame target is the day after today: tempDays 3 claims index 4 and slides to 5,
            // and tempDays 5 claims 6 and wraps to 0.
            int moveToDays = (currentDay + 2) % maxDailyGiftDay;
            // Raising the sibling index by seven moves the frame later among its siblings, so it
            // draws over the day cells while it moves.
            xuanZhongKuangTransform.SetSiblingIndex(xuanZhongKuangTransform.GetSiblingIndex() + maxDailyGiftDay);
            xuanZhongKuangTransform.DOLocalMove(daysTransformArray[moveToDays].localPosition, 1.0f).OnComplete(() =>
            {
                var claimButtonImage = claimButton.GetComponent<Image>();
                claimButtonImage.color = claimButtonImage.color * new Color(0.5f, 0.5f, 0.5f, 1.0f);
                // ReturnCallBack is invoked by name, so renaming it breaks the delayed close.
                Invoke("ReturnCallBack", 0.5f);
            });
            // Claim runs immediately rather than after the one-second tween.
            claimTimer.Claim();
        }
    }
}
