/*
 * Rate-us popup, pushed from the main menu while DataCenter.Instance.AllowRateusPopup is true. On
 * entry it shows the mask beneath itself and rewires three buttons: cancel pops the popup, rate
 * calls Utility.Instance.RateUs, and the tick toggles the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using QuameVik;
using QuavaVan;


namespace QuavaVan
{
    public class RatePopupView : BaseView
    {
        public Button cancelButton;
        public Button RateButton;
        public Button tickCheckButton;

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

            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                ReturnCallBack();
            });

            RateButton.onClick.RemoveAllListeners();
            RateButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
				// The popup stays open after rating; only cancel pops it.
				Utility.Instance.RateUs ();
            });

            tickCheckButton.onClick.RemoveAllListeners();
            tickCheckButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                // The tick shows when the flag was true before this tap, and the flag is then
                // flipped, so a visible tick means the flag is now false; for example, the first
                // tap on a true flag shows the tick and stops the main menu from pushing this
                // popup again.
                if (DataCenter.Instance.AllowRateusPopup)
                {
                    transform.Find("background/tickchoose/tick").gameObject.SetActive(true);
                }
                else
                {
                    transform.Find("background/tickchoose/tick").gameObject.SetActive(false);
                }
                DataCenter.Instance.AllowRateusPopup = !DataCenter.Instance.AllowRateusPopup;
            });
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
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        public void ReturnCallBack()
        {
            Singleton<ContextManager>.Instance.Pop();
        }
    }
}
