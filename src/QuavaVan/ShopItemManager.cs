/*
 * Drives one cell of the customize shop list for outfit pieces and guns. ScrollCellIndex takes the
 * cell's index within the category named by CustomizeView.currentShowType and resolves it to an
 * entry in a decorate array or in the global gun array. It unlocks the entry if enough ads have
 * been watched, shows either the choose button or the buy button, and fits the preview sprite into
 * a 180 by 95 box. The fields id, decorateType, decorateInfoArray and gunInfoArray hold that
 * binding for the click handlers set up in Start. Choose makes the item the only one in use, or
 * sets it as the profile weapon. Buy pushes the shopping popup and fills it with the item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaVan
{
	public class ShopItemManager : MonoBehaviour 
	{
		public GameObject check;
		public Button chooseButton;
		public Button buyButton;
		public Sprite buttonNormalSprite;
		public Sprite buttonChangeSprite;
		public Sprite buttonChooseSprite;

		/// <summary>
		/// This holds the array last bound by ScrollCellIndex, and the buy and choose handlers
		/// index it with id. For the DECORATE category it is CustomizeView's combined eye and mouth
		/// array.
		/// </summary>
		[HideInInspector]
		public DecorateObject[] decorateInfoArray;
		/// <summary>
		/// This is set only by GetGunId, so it stays null until a gun category has been bound.
		/// </summary>
		private GunInfo[] gunInfoArray;



		public Image tempImage;

		/// <summary>
		/// These are scratch values for the icon fitting at the end of ScrollCellIndex: how far a
		/// side overflows, and the resulting scale ratio.
		/// </summary>
		private float scaleX;
		private float scaleY;
		private float scaleRatioX ;
		private float scaleRatioY ;

		/// <summary>
		/// Index of the bound entry. For guns it is the global gun index. In the DECORATE category,
		/// 0–2 are eye decorations and 3 or above are mouth decorations.
		/// </summary>
		private int id;
		private DecorateType decorateType ;

		private GunStartIndexInfo[] gunStartIndexInfoArray;


		/// <summary>
		/// The handlers are registered once and read id, decorateType and the arrays at click time,
		/// so they act on whichever entry the cell was last bound to. The eye and mouth arrays are
		/// read once here and captured by the handler.
		/// </summary>
		void Start()
		{
			DecorateObject[] mouthDecorateArray = DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray;
			DecorateObject[] eyeDecorateArray = DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray;
			chooseButton.onClick.AddListener(() =>
				{
					QuameVik.AudioManager.Instance.PlayTone(QuameVik.ToneType.ButtonClick);
					chooseButton.image.sprite = buttonChangeSprite;
					if(CustomizeView.Instance.isEnterDecorateView)
					{
						switch (decorateType) {
						case DecorateType.MouthDecorate:
							// Mouth entries follow the three eye entries in the shared numbering.
							// For example, id 5 maps to mouthDecorateArray[2]. That entry is
							// marked in use, and every other mouth entry is cleared both locally
							// and in DataCenter, so at most one of them stays in use.
							CustomizeView.Instance.ChangeDecorate (decorateType, id-3);
							mouthDecorateArray [id-3].inUse = true;
							DataCenter.Instance.ChangeDecorateUseStatus (decorateType, id-3, true);

							for (int i = 0; i < mouthDecorateArray.Length; i++) {
								if (i != id-3) {
									mouthDecorateArray [i].inUse = false;
									DataCenter.Instance.ChangeDecorateUseStatus (decorateType, i, false);
								}
							}
							break;
						case DecorateType.EyeDecorate:
							CustomizeView.Instance.ChangeDecorate (decorateType, id);
							eyeDecorateArray [id].inUse = true;
							DataCenter.Instance.ChangeDecorateUseStatus (decorateType, id, true);

							for (int i = 0; i < eyeDecorateArray.Length; i++) {
								if (i != id) {
									eyeDecorateArray [i].inUse = false;
									DataCenter.Instance.ChangeDecorateUseStatus (decorateType, i, false);
								}
							}
							break;
						// These four types use the array bound by ScrollCellIndex and follow the
						// same rule that only one entry is in use.
						case DecorateType.Hair:
						case DecorateType.UpperCloth:
						case DecorateType.Pants:
						case DecorateType.Shose:
							CustomizeView.Instance.ChangeDecorate (decorateType, id);
							decorateInfoArray [id].inUse = true;
							DataCenter.Instance.ChangeDecorateUseStatus (decorateType, id, true);

							for (int i = 0; i < decorateInfoArray.Length; i++) {
								if (i != id) {
									decorateInfoArray [i].inUse = false;
									DataCenter.Instance.ChangeDecorateUseStatus (decorateType, i, false);
								}
							}
							break;
						} 
					}
					if(CustomizeView.Instance.isEnterGunView)
					{
						// Every listed gun type takes the same action of storing the global gun
						// index as the profile weapon. A type outside this list changes nothing.
						switch (gunInfoArray[id].gunType) {
						case GunType.SMG:
						case GunType.SNIPER:
						case GunType.SHOTGUN:
						case GunType.ARLMG:
						case GunType.OTHER:
						case GunType.GATLIN:
							DataCenter.Instance.CurrentProfile.Weapenid = id;
							break;
						}
					}
					// This runs after both branches, including when neither view flag is set.
					CustomizeView.Instance.ChooseButtonRefresh();
				});

			buyButton.onClick.AddListener(() =>
				{
					QuameVik.AudioManager.Instance.PlayTone(QuameVik.ToneType.ButtonClick);
					// The popup is pushed before it is filled, so ShoppingPopupView.Instance must
					// exist once Push returns.
					ContextManager.Instance.Push(new ShoppingPopupContext());

					if(CustomizeView.Instance.isEnterDecorateView)
					{
						switch (decorateType) {
						case DecorateType.Hair:
						case DecorateType.UpperCloth:
						case DecorateType.Pants:
						case DecorateType.Shose:
						case DecorateType.EyeDecorate:
						case DecorateType.MouthDecorate:
							ShoppingPopupView.Instance.DecorateInit(decorateInfoArray[id]);
							break;
						}
					}
					if (CustomizeView.Instance.isEnterGunView) {
						switch (gunInfoArray [id].gunType) {
						case GunType.SMG: 
						case GunType.SNIPER: 
						case GunType.SHOTGUN: 
						case GunType.ARLMG: 
						case GunType.OTHER: 		
						case GunType.GATLIN: 

							ShoppingPopupView.Instance.GunInit (gunInfoArray[id]);
							break;
						}
					}
				});
				
		}

		/// <summary>
		/// Steps per category: set id, choose the array, set the sprite, run the ad unlock, show
		/// the buttons from the unlock flag, then set the choose sprite and record the decorate
		/// type. The unlock flag is read after DecorateInit or GunInit, so an item unlocked by ads
		/// shows the choose button in the same call.
		/// </summary>
		public void ScrollCellIndex(int index)
		{
			id = index;
			gunStartIndexInfoArray = DataCenter.Instance.GameData.gunStartIndexInfoArray;
			switch (CustomizeView.currentShowType)
			{


			case ShowType.CLOTHES:
				decorateInfoArray = DataCenter.Instance.GameData.DecorateCollection.upClothArray;
				tempImage.sprite = decorateInfoArray[id].profileSpriteUi;
				DecorateInit();
				Init(DataCenter.Instance.GameData.DecorateCollection.upClothArray[index].unlock);
				DisplayDecorateInfo(index, DecorateType.UpperCloth);
				break;

			case ShowType.SHOES:
				decorateInfoArray = DataCenter.Instance.GameData.DecorateCollection.shoseArray;
				tempImage.sprite = decorateInfoArray[id].profileSpriteUi;
				DecorateInit();
				Init(DataCenter.Instance.GameData.DecorateCollection.shoseArray[index].unlock);
				DisplayDecorateInfo(index, DecorateType.Shose);
				break;

			case ShowType.HAIR:
				decorateInfoArray = DataCenter.Instance.GameData.DecorateCollection.hairArray;
				tempImage.sprite = decorateInfoArray[id].profileSpriteUi;
				DecorateInit();
				Init(DataCenter.Instance.GameData.DecorateCollection.hairArray[index].unlock);
				DisplayDecorateInfo(index, DecorateType.Hair);
				break;


			case ShowType.PANTS:
				decorateInfoArray = DataCenter.Instance.GameData.DecorateCollection.pantsArray;
				tempImage.sprite = decorateInfoArray[id].profileSpriteUi;
				DecorateInit();
				Init(DataCenter.Instance.GameData.DecorateCollection.pantsArray[index].unlock);
				DisplayDecorateInfo(index, DecorateType.Pants);
				break;

			case ShowType.DECORATE:
				decorateInfoArray = CustomizeView.Instance.decorateArray;
				tempImage.sprite = decorateInfoArray[id].profileSpriteUi;
				// Ids 0–2 read the eye array directly. Higher ids read the mouth array at id-3, so
				// id 4 checks mouthDecorateArray[1].unlock.
				if (id <= 2) {
					DecorateInit();
					Init(DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray[id].unlock);
					DisplayDecorateInfo(index, DecorateType.EyeDecorate);
				} else {
					DecorateInit();
					Init(DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray[id-3].unlock);
					DisplayDecorateInfo(id, DecorateType.MouthDecorate);
				}
				break;

			case ShowType.SHOT_GUN:
				// GetGunId turns the cell index into a global index. With a shotgun start index of
				// 20, cell 2 becomes id 22.
				GetGunId (index, GunType.SHOTGUN);
				tempImage.sprite = gunInfoArray[id].profileSpriteUi ;

				GunInit();
				Init(gunInfoArray[id].unlock);
				DisplayGunInfo(id);
				break;

			case ShowType.OTHER_GUN:
				GetGunId (index, GunType.OTHER);

				// Computed ids of 7 or above are replaced with the fixed index 83.
				if (id >= 7) {
					id = 83;
				}

				tempImage.sprite = gunInfoArray[id].profileSpriteUi ;
				GunInit();
				Init(gunInfoArray[id].unlock);
				DisplayGunInfo(id);
				break;

			case ShowType.ARLMG_GUN:
				GetGunId (index, GunType.ARLMG);
				tempImage.sprite = gunInfoArray[id].profileSpriteUi ;
				GunInit();
				Init(gunInfoArray[id].unlock);
				DisplayGunInfo(id);
				break;

			case ShowType.SMG_GUN:
				GetGunId (index, GunType.SMG);
				tempImage.sprite = gunInfoArray[id].profileSpriteUi ;
				GunInit();
				Init(gunInfoArray[id].unlock);
				DisplayGunInfo(id);
				break;

			case ShowType.SNIPER_GUN:
				GetGunId (index, GunType.SNIPER);
				tempImage.sprite = gunInfoArray[id].profileSpriteUi ;
				GunInit();
				Init(gunInfoArray[id].unlock);
				DisplayGunInfo(id);
				break;
			}
			// The icon starts at the sprite's native size and is then fitted into a 180 by 95 box.
			// When only one side is too large, the other side is scaled by the same ratio. For
			// example, 360x50 gives a ratio of 1-180/360=0.5, so the icon becomes 180x25. When both
			// are, both sides take the smaller ratio: 360x100 becomes 180x50.
			tempImage.SetNativeSize();
			// The icon is centred in its parent before it is resized.
			tempImage.rectTransform.localPosition = Vector3.zero;
			// Comparing each clamped value with the native size shows which sides overflow. If
			// neither side overflows, the native size is kept.
			float x = Mathf.Clamp (tempImage.rectTransform.sizeDelta.x, 0, 180);
			float y = Mathf.Clamp (tempImage.rectTransform.sizeDelta.y, 0, 95);
			if (x != tempImage.rectTransform.sizeDelta.x && y == tempImage.rectTransform.sizeDelta.y) {
				scaleX = Mathf.Abs(tempImage.rectTransform.sizeDelta.x - 180);
				scaleRatioX = 1 - scaleX / tempImage.rectTransform.sizeDelta.x;
				y = tempImage.rectTransform.sizeDelta.y * scaleRatioX ;
			}else if(y != tempImage.rectTransform.sizeDelta.y && x == tempImage.rectTransform.sizeDelta.x)
			{
				scaleY = Mathf.Abs(tempImage.rectTransform.sizeDelta.y - 95);
				scaleRatioY = 1 - scaleY / tempImage.rectTransform.sizeDelta.y;
				x = tempImage.rectTransform.sizeDelta.x * scaleRatioY ;
			}else if(x != tempImage.rectTransform.sizeDelta.x && y != tempImage.rectTransform.sizeDelta.y)
			{
				scaleX = Mathf.Abs(tempImage.rectTransform.sizeDelta.x - 180);
				scaleRatioX = 1 - scaleX / tempImage.rectTransform.sizeDelta.x;
				scaleY = Mathf.Abs(tempImage.rectTransform.sizeDelta.y - 95);
				scaleRatioY = 1 - scaleY / tempImage.rectTransform.sizeDelta.y ;
				y = tempImage.rectTransform.sizeDelta.y * Mathf.Min(scaleRatioX, scaleRatioY);
				x = tempImage.rectTransform.sizeDelta.x * Mathf.Min(scaleRatioX, scaleRatioY);
			}
			tempImage.rectTransform.sizeDelta = new Vector2 (x, y);

		}
		/// <summary>
		/// Every entry is scanned without stopping, so if several entries match the type, the last
		/// one sets id. If none match, id and gunInfoArray are left unchanged.
		/// </summary>
		private void GetGunId(int index, GunType gType)
		{
			for (int i = 0; i < gunStartIndexInfoArray.Length; i++) {
				if (gunStartIndexInfoArray [i].gunType == gType) {
					id = index + gunStartIndexInfoArray [i].startIndex;
					gunInfoArray = DataCenter.Instance.GameData.gunInfoArray;
				}
			}
		}

		/// <summary>
		/// Items that are neither unlocked nor marked forReward unlock once AdsWatched reaches
		/// unlockAdsAmout. For example, 3 ads watched against an amount of 3 unlocks the item. The
		/// unlock is stored through DataCenter with the item's own type and id.
		/// </summary>
		private void DecorateInit()
		{
			if (!decorateInfoArray[id].unlock && !decorateInfoArray[id].forReward) {
				if (DataCenter.Instance.CurrentProfile.AdsWatched >= decorateInfoArray [id].unlockAdsAmout) {
					decorateInfoArray [id].unlock = true;
					DataCenter.Instance.UnlockObject (ObjectType.Decorate,decorateInfoArray[id].type,decorateInfoArray[id].id);
				}
			}
		}

		/// <summary>
		/// This uses the same ad threshold as DecorateInit, but for guns, and passes
		/// DecorateType.none because guns have no decorate type.
		/// </summary>
		private void GunInit()
		{
			if (!gunInfoArray[id].unlock && !gunInfoArray[id].forReward) {
				if (DataCenter.Instance.CurrentProfile.AdsWatched >= gunInfoArray [id].unlockAdsAmout) {
					gunInfoArray [id].unlock = true;
					DataCenter.Instance.UnlockObject (ObjectType.Gun,DecorateType.none,gunInfoArray[id].id);
				}
			}
		}

		/// <summary>
		/// Exactly one of the choose and buy buttons is shown. The check mark follows the choose
		/// button.
		/// </summary>
		public void Init(bool unlock)
		{
			if (unlock)
			{
				check.SetActive(true);
				chooseButton.gameObject.SetActive(true);
				buyButton.gameObject.SetActive(false);
			}
			else
			{
				check.SetActive(false);
				chooseButton.gameObject.SetActive(false);
				buyButton.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// The recorded decorateType is what the choose and buy handlers switch on, so this must
		/// run before the cell is clicked.
		/// </summary>
		private void DisplayDecorateInfo(int index, DecorateType dType)
		{
			if (decorateInfoArray [index].inUse) {
				chooseButton.image.sprite = buttonChangeSprite;
			} else {
				chooseButton.image.sprite = buttonChooseSprite;
			}
			decorateType = dType;
		}

		/// <summary>
		/// When the bound gun is the profile weapon, the preview also switches to it through
		/// CustomizeView.ChangeGun.
		/// </summary>
		private void DisplayGunInfo(int index)
		{
			if (DataCenter.Instance.CurrentProfile.Weapenid == index) {
				chooseButton.image.sprite = buttonChangeSprite;
				CustomizeView.Instance.ChangeGun (index);
			} else {
				chooseButton.image.sprite = buttonChooseSprite;
			}
		}

	}

}
