/*
 * Runs the level-failed popup. On entry it sets the title by level mode, shows a backing mask, and
 * wires three buttons. Quit and close both clear the context stack and load the home scene, while
 * the ad button resumes play and pops this context. On exit it destroys itself and its mask.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using QuameVik;
using UnityEngine.Events;

namespace QuavaVan {
    public class FailPopupView : BaseView {

        public static FailPopupView Instance;

        public Button quitButton;
        public ButtonWatchAds watchAdsButton;
        public Button closeButton;

        public Text titleText;

        public override void OnEnter(BaseContext context)
        {
            // Bonus and Target levels use text key 163 for the title; every other mode uses key
            // 39.
            if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus
                || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Target)
            {
                titleText.text = LTLocalization.GetText("163");
            }
            else
            {
                titleText.text = LTLocalization.GetText("39");
            }
            // Clears this flag on VictoryView before the popup shows.
            VictoryView.watchAdsFreeChest=false;

            base.OnEnter(context);
            base.gameObject.SetActive(true);

            // The first entry creates a mask and moves the popup to the sibling slot right after
            // it so it draws on top; later entries reactivate the existing mask.
            if (mask == null)
            {
                mask = UIMask.Create(maskColor);
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
            }
            else
            {
                mask.gameObject.SetActive(true);
            }

            quitButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                // Disabling the button before leaving keeps a second click from starting another
                // return.
                quitButton.enabled = false;
                ReturnMainMenuCallBack();
            });
            
            watchAdsButton.Init(LTLocalization.GetText("135"), () =>
            {
                // Resets hasJudged before play resumes, then pops this popup off the context
                // stack.
                StageManager.Instance.hasJudged = false;
                if (DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Bonus
                    || DataCenter.Instance.CurrentMapData.levelMod == LevelMod.Target)
                {
                    // Timed modes restart their clock and free the fighters; others resume the fight.
                    FightSceneView.Instance.ReStartTime();
                    StageManager.Instance.EnableCharacterMovement();
                }
                else
                {
                    StageManager.Instance.ResumeFightScene();
                }
                Singleton<ContextManager>.Instance.Pop();
            });

            closeButton.onClick.AddListener(() => {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                closeButton.enabled = false;
                ReturnMainMenuCallBack();
            });
        }

        /// <summary>
        /// Destroys the mask too, so OnEnter must have run and set mask before this.
        /// </summary>
        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            Destroy(base.gameObject);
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
            // The stack is cleared before the home scene loads, so no earlier context remains to
            // return to.
            Singleton<ContextManager>.Instance.ClearStack();
            SceneLoader.Instance.LoadHomeScene();
        }
    }
}
