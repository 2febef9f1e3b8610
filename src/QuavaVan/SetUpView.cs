/*
 * Runs a settings popup view that shows and toggles music, sound and notification flags. On each
 * OnEnter it shows itself, creates or re-shows a dim mask, writes each status label from two
 * localization keys, and rebinds every button handler. Each toggle handler plays a click tone,
 * flips the flag on its singleton and rewrites only that label. OnExit hides the view and the
 * mask, keeping the mask for the next entry, and ReturnCallBack pops the ContextManager stack.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaVan
{
	public class SetUpView : BaseView 
	{
		public Text musicText;
		public Text soundText;
		public Text notificationText;

		public Button musicButton;
		public Button soundButton;
		public Button notificationButton;
		public Button rateusButton;
		public Button emailButton;

		/// <summary>
		/// The label shows key "29" when the flag is true and "30" otherwise; the two methods below
		/// use the same pair of keys.
		/// </summary>
		private void RefreshSoundStatus()
		{
			if (QuameVik.AudioManager.Instance.SoundStatus == true) {
				soundText.text = LTLocalization.GetText("29");
			} else {
				soundText.text = LTLocalization.GetText("30");
			}
		}

		private void RefreshMusicStatus()
		{
			if (QuameVik.AudioManager.Instance.MusicStatus == true) {
				musicText.text = LTLocalization.GetText("29");
			} else {
				musicText.text = LTLocalization.GetText("30");
			}
		}

		private void RefreshNotificationStatus()
		{
			if (Utility.Instance.NotificationSwitch == true) {
				notificationText.text = LTLocalization.GetText("29");
			} else {
				notificationText.text = LTLocalization.GetText("30");
			}
		}

		public override void OnEnter(BaseContext context)
		{
			base.OnEnter(context);

			this.gameObject.SetActive(true);

			// The mask is created on the first entry only and reused later. The view is placed at
			// the mask's sibling index plus one, so it draws above the mask.
			if (this.mask == null) {
				this.mask = UIMask.Create(this.maskColor);
				this.transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
			}else
			{
				mask.gameObject.SetActive(true);
			}
			// The labels are rewritten on every entry, so they match the current flag values each
			// time the view opens.
			RefreshMusicStatus ();
			RefreshSoundStatus ();
			RefreshNotificationStatus ();

			// OnEnter runs on every opening, so old listeners are cleared first. Without this, a
			// second opening would leave two handlers, and one click would flip the flag twice and
			// leave it unchanged.
			musicButton.onClick.RemoveAllListeners ();
			musicButton.onClick.AddListener (() => {
				QuameVik.AudioManager.Instance.PlayTone (QuameVik.ToneType.ButtonClick);
				QuameVik.AudioManager.Instance.MusicStatus = !QuameVik.AudioManager.Instance.MusicStatus;
				RefreshMusicStatus ();
			});

			soundButton.onClick.RemoveAllListeners ();
			soundButton.onClick.AddListener (() => {
				QuameVik.AudioManager.Instance.PlayTone (QuameVik.ToneType.ButtonClick);
				QuameVik.AudioManager.Instance.SoundStatus = !QuameVik.AudioManager.Instance.SoundStatus;
				RefreshSoundStatus ();
			});

			notificationButton.onClick.RemoveAllListeners ();
			notificationButton.onClick.AddListener (() => {
				QuameVik.AudioManager.Instance.PlayTone (QuameVik.ToneType.ButtonClick);
				Utility.Instance.NotificationSwitch = !Utility.Instance.NotificationSwitch;
				RefreshNotificationStatus ();
			});

			rateusButton.onClick.RemoveAllListeners ();
			rateusButton.onClick.AddListener (() => {
				QuameVik.AudioManager.Instance.PlayTone (QuameVik.ToneType.ButtonClick);
				Utility.Instance.RateUs();
			});

			emailButton.onClick.RemoveAllListeners ();
			emailButton.onClick.AddListener (() => {
				QuameVik.AudioManager.Instance.PlayTone (QuameVik.ToneType.ButtonClick);
				Utility.Instance.SendEmail();
			});
		}

		/// <summary>
		/// This depends on OnEnter having run first, because that is where the mask is assigned.
		/// </summary>
		public override void OnExit(BaseContext context) {
			base.OnExit(context);
			this.gameObject.SetActive(false);
			mask.gameObject.SetActive(false);
		}

		public override void OnPause(BaseContext context) {
			base.OnPause(context);
		}

		public override void OnResume(BaseContext context) {
			base.OnResume(context);
		}

		public void ReturnCallBack() {
			QuameVik.AudioManager.Instance.PlayTone (QuameVik.ToneType.ButtonClick);
			ContextManager.Instance.Pop ();
		}
	}
}
