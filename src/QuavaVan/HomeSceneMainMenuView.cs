/*
 * Home-scene main menu. OnEnter requests an interstitial ad, starts the corner box animation and
 * home music, queues start-up popups for the next frame and runs Refresh. Refresh shows exactly
 * one of three corner widgets: the daily gift if its timer is ready, otherwise the free chest if
 * ready, otherwise a coin-flip between a free-chest countdown and the special reward. The
 * countdown runs through TimerTick, which reschedules itself with Invoke each second. The other
 * callbacks play a click and push their matching context, and isReward, cleared on pause, decides
 * whether resuming rebuilds the corner widget.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using QuameVik;

namespace QuavaVan
{
    public class HomeSceneMainMenuView : BaseView
    {
        public Transform dailyGiftTransform;
        public Transform freeChestTransform;
        public Transform specialRewardTransform;

        public Animator boxAnimator;

        public Button dailyGiftButton;
        public Text freeChestTimeText;
        public Button freeChestButton;
        public Button specialRewardButton;

        public GameObject coinDisplay;

        /// <summary>
        /// Countdown value shown by freeChestTimeText; Refresh seeds it from GetTimeToClaim and
        /// each TimerTick lowers it by one.
        /// </summary>
        private int freeChestTimeLeft = 0;

        void OnEnable()
        {
            // This runs whenever the object is enabled, including the SetActive(true) in OnResume,
            // so the time scale is 1 each time the menu appears; that matters because the Invoke
            // delays used by TimerTick run on scaled time.
            Time.timeScale = 1.0f;
        }

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);

            PluginManager.Instance.RequestInterstitial(AdsPosition.GameMiddle);

            boxAnimator.Play("left_corner");
            AudioManager.Instance.PlayRandomMusic(MusicType.home1, 2);
            StartCoroutine(ShowFreeChest());
            Refresh();
        }

        public IEnumerator ShowFreeChest()
        {
            // Waiting one frame lets OnEnter finish before other contexts are pushed above this
            // menu.
            yield return null;
            if (DataCenter.Instance.AllowRateusPopup)
            {
                Singleton<ContextManager>.Instance.Push(new RatePopupContext());
            }
            // The flag is cleared before the push, so the free chest opens once per setting; if
            // the rate popup was also pushed, the free chest ends up above it.
            if (VictoryView.watchAdsFreeChest)
            {
                VictoryView.watchAdsFreeChest = false;
                Singleton<ContextManager>.Instance.Push(new FreeChestContext());
            }
        }


        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
            this.gameObject.SetActive(false);
            // Cleared on every pause, so OnResume rebuilds the corner widget only if something
            // sets isReward while this menu is paused.
            isReward = false;
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
            this.gameObject.SetActive(true);
            if (isReward)
            {
                Refresh();
            }
        }

        void Update()
        {
            // Update runs only while the object is active, and OnPause deactivates it, so Escape
            // is not handled here while the menu is paused.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Singleton<ContextManager>.Instance.Push(new QuitGameContext());
            }
        }

        public void SetUPCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new SetUpContext());
        }

        public void LeftCornerCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new LeftCornerContext());
        }

        public void FreeChestCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new FreeChestContext());
        }

        public void SpecialRewardCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new SpecialRewardContext());
        }

        public void BuyCoinCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new BuyCoinContext());
        }

        public void CustomizeCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new CustomizeContext());
        }

        public void GamePassTipsCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            // Opens the current door's level, as a tap on that door does.
            DataCenter.Instance.CurrentProfile.CurrentFightLevel = DataCenter.Instance.CurrentProfile.currentLevelId;
            // The map data index is the level id minus one, so currentLevelId 3 loads map 2; it
            // must be loaded before the push because GamePassTipsView.Init reads CurrentMapData on
            // entry.
            DataCenter.Instance.InitMapData(DataCenter.Instance.CurrentProfile.currentLevelId - 1);
            Singleton<ContextManager>.Instance.Push(new GamePassTipsContext());
        }

        public void AchievementCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            Singleton<ContextManager>.Instance.Push(new AchievementPopupContext());
        }

        /// <summary>
        /// The value is decremented before the check, so a start value of 3 displays 2, then 1,
        /// then the zero time with the chest button wired up; once the value reaches zero or below,
        /// no further tick is scheduled.
        /// </summary>
        void TimerTick()
        {
            freeChestTimeLeft--;
            if (freeChestTimeLeft <= 0)
            {
                freeChestTimeText.text = Utility.GetFormatTime(0);
                // Clearing first keeps a single FreeChestCallBack listener however many times this
                // runs.
                freeChestButton.onClick.RemoveAllListeners();
                freeChestButton.onClick.AddListener(FreeChestCallBack);
                return;
            }

            freeChestTimeText.text = Utility.GetFormatTime(freeChestTimeLeft);
            Invoke("TimerTick", 1.0f);
        }

        /// <summary>
        /// Each ClaimTimer is refreshed before IsReady is checked, and the free-chest timer is
        /// consulted only when the daily gift is not ready.
        /// </summary>
        void Refresh()
        {
            ClaimTimer dailyGiftClaimTimer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            dailyGiftClaimTimer.Refresh();
            if (dailyGiftClaimTimer.IsReady)
            {
                dailyGiftTransform.gameObject.SetActive(true);
                freeChestTransform.gameObject.SetActive(false);
                specialRewardTransform.gameObject.SetActive(false);

                dailyGiftButton.onClick.RemoveAllListeners();
                dailyGiftButton.onClick.AddListener(LeftCornerCallBack);
            }
            else
            {
                ClaimTimer freeChestClaimTimer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.FreeChest);
                freeChestClaimTimer.Refresh();
                if (freeChestClaimTimer.IsReady)
                {
                    dailyGiftTransform.gameObject.SetActive(false);
                    freeChestTransform.gameObject.SetActive(true);
                    specialRewardTransform.gameObject.SetActive(false);
                    freeChestTimeText.text = "00:00:00";

                    freeChestButton.onClick.RemoveAllListeners();
                    freeChestButton.onClick.AddListener(FreeChestCallBack);
                }
                else
                {
                    // Integer Range excludes 100 and yields 0 to 99; values 51 to 99 (49 of 100)
                    // show the chest countdown, and 0 to 50 (51 of 100) show the special reward.
                    int rand_num = UnityEngine.Random.Range(0, 100);
                    if (rand_num > 50)
                    {
                        dailyGiftTransform.gameObject.SetActive(false);
                        freeChestTransform.gameObject.SetActive(true);
                        specialRewardTransform.gameObject.SetActive(false);
                        freeChestTimeLeft = freeChestClaimTimer.GetTimeToClaim();

                        // With no listener the chest cannot be opened until TimerTick reaches zero
                        // and adds FreeChestCallBack.
                        freeChestButton.onClick.RemoveAllListeners();
                        // Cancelling first keeps only one TimerTick chain, since a second chain
                        // would lower freeChestTimeLeft twice per second.
                        CancelInvoke("TimerTick");
                        // A zero delay starts ticking without the one-second wait, so the first
                        // tick already subtracts one.
                        Invoke("TimerTick", 0.0f);
                    }
                    else
                    {
                        dailyGiftTransform.gameObject.SetActive(false);
                        freeChestTransform.gameObject.SetActive(false);
                        specialRewardTransform.gameObject.SetActive(true);

                        specialRewardButton.onClick.RemoveAllListeners();
                        specialRewardButton.onClick.AddListener(SpecialRewardCallBack);
                    }
                }
            }
        }

        void OnDestroy()
        {
            AudioManager.Instance.StopMusic();
        }
    }
}
