/*
 * Quit confirmation popup that shows the dimming mask beneath itself and wires two buttons: cancel
 * resets the time scale to 1 and pops this context, and quit calls Application.Quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using QuameVik;

namespace QuavaVan
{
	public class QuitGameView : BaseView 
	{
		public Button cancelButton;
		public Button QuitButton;

		public override void OnEnter(BaseContext context)
		{
			base.OnEnter(context);
			this.gameObject.SetActive (true);
			if (mask == null)
			{
				mask = UIMask.Create(maskColor);
				transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
			}
			else
			{
				mask.gameObject.SetActive(true);
			}

			// Listeners are cleared first so that repeated entries leave one handler per button.
			cancelButton.onClick.RemoveAllListeners();
			cancelButton.onClick.AddListener(()=>{
				Time.timeScale = 1.0f;
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                ReturnCallBack();
			});

			QuitButton.onClick.RemoveAllListeners();
			QuitButton.onClick.AddListener(()=>{
                AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                Application.Quit();
			});
		}

		public override void OnExit(BaseContext context)
		{
			base.OnExit(context);
			this.gameObject.SetActive (false);
			mask.gameObject.SetActive (false);
		}

		/// <summary>
		/// Pause only calls the base, leaving the popup and its mask visible.
		/// </summary>
		public override void OnPause(BaseContext context)
		{
			base.OnPause(context);
		}

		public override void OnResume(BaseContext context)
		{
			base.OnResume(context);
		}

		public void ReturnCallBack(){
            Singleton<ContextManager>.Instance.Pop ();
		}
	}
}
