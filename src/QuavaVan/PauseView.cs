/*
 * Runs the in-game pause popup, which disables character movement while its GameObject is active.
 * Movement comes back when the object is disabled or a return action is taken. Entry shows the
 * mask and view, refreshes the music and sound labels, and rebinds the two toggle buttons. Each
 * button flips an AudioManager status and relabels its own text. Resume pops the context, while
 * returning home clears the whole context stack and loads the home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using QuameVik;

namespace QuavaVan
{
    public class PauseView : BaseView
    {
        public Text musicText;
        public Text soundText;

        public Button resumeButton;
        public Button soundButton;
        public Button musicButton;

        /// <summary>
        /// OnEnter activates the object and OnExit deactivates it, so these two handlers pair with
        /// entry and exit.
        /// </summary>
        private void OnEnable()
        {
            StageManager.Instance.DisableCharacterMovement();
        }
        private void OnDisable()
        {
            StageManager.Instance.EnableCharacterMovement();
        }

        public override void OnEnter(BaseContext context)
        {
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
            this.RefreshMusicStatus();
            this.RefreshSoundStatus();

            // Listeners are removed before adding because the view is reused; without this,
            // repeated entries would stack handlers and one click would toggle several times.
            musicButton.onClick.RemoveAllListeners();
            musicButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                AudioManager.Instance.MusicStatus = !AudioManager.Instance.MusicStatus;
                this.RefreshMusicStatus();
            });
            soundButton.onClick.RemoveAllListeners();
            soundButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                AudioManager.Instance.SoundStatus = !AudioManager.Instance.SoundStatus;
                this.RefreshSoundStatus();
            });
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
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
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            // Movement is re-enabled here, before the stack changes, as well as in OnDisable.
            StageManager.Instance.EnableCharacterMovement();
            Singleton<ContextManager>.Instance.Pop();
        }

        public void ReturnMainMenuCallBack()
        {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            StageManager.Instance.EnableCharacterMovement();
            // The stack is emptied before the home scene is requested.
            Singleton<ContextManager>.Instance.ClearStack();
            SceneLoader.Instance.LoadHomeScene();
        }
        /// <summary>
        /// Key 29 is shown when the status is on and key 30 when it is off; RefreshMusicStatus
        /// applies the same pair to the music label.
        /// </summary>
        private void RefreshSoundStatus()
        {
            if (AudioManager.Instance.SoundStatus)
            {
                this.soundText.text = LTLocalization.GetText("29");
            }
            else
            {
                this.soundText.text = LTLocalization.GetText("30");
            }
        }
        private void RefreshMusicStatus()
        {
            if (AudioManager.Instance.MusicStatus)
            {
                this.musicText.text = LTLocalization.GetText("29");
            }
            else
            {
                this.musicText.text = LTLocalization.GetText("30");
            }
        }
  
    }

}
