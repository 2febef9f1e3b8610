/*
 * Shows one decoration or gun for sale in a popup, fits its preview image, and sets up the coin,
 * in-app purchase, ads and reward buttons for it. A caller enters the view and then calls
 * DecorateInit or GunInit. Each calls the matching ShowShopItemMain overload, which unlocks the
 * item outright when enough ads were watched and otherwise configures the buttons. Each also
 * installs a coin-success handler that unlocks and equips the item and records an achievement.
 * Coin success, ads success and the end of any purchase all close the popup through
 * ReturnCallBack. The isSecondEnter flag carries the button layout from one shown item to the
 * next.
 */
namespace QuavaVan
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    /// <summary>
    /// 购物界面
    /// </summary>
    public class ShoppingPopupView : BaseView
    {
        public Image profileImage;
        public ButtonIab buttonIab;
        public ButtonAdsProgress buttonAds;
        public ButtonCoin buttonCoin;
        public GameObject buttonReward;
        public Image playerProfile;
        /// <summary>
        /// Stays true once a reward-only item has been shown on this instance. Later locked items
        /// use it to swap the reward button back for the ads button.
        /// </summary>
        bool isSecondEnter = false;
        float scaleX = 0f;//调整物品展示图大小时用到的缩小比例
        float scaleY = 0f;//调整物品展示图大小时用到的缩小比例
        float scaleRatioX = 0f;
        float scaleRatioY = 0f;
        /// <summary>
        /// Set when enabled and cleared when disabled, so it is null whenever the popup object is
        /// inactive.
        /// </summary>
        public static ShoppingPopupView Instance;

        private void OnEnable()
        {
            Instance = this;
            // Subscribed only while enabled. Any purchase that ends during that time closes the
            // popup through OnIabEnd.
            PluginManager.Instance.purchaseEndDelegate += OnIabEnd;
            // The ads button starts disabled. ShowShopItemMain enables it only for items that need
            // ads.
            buttonAds.enabled = false;
        }

        private void OnDisable()
        {
            Instance = null;
            PluginManager.Instance.purchaseEndDelegate -= OnIabEnd;
        }

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);

            // The mask is made on the first entry, and the popup is placed right after it among
            // its siblings so it draws above its own mask. Later entries reuse the same mask.
            if (mask == null)
            {
                mask = UIMask.Create(maskColor);
                transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
            }
            else
            {
                mask.gameObject.SetActive(true);
            }
        }

        public override void OnExit(BaseContext context)
        {
            // Exit and pause hide both the popup and its mask. Both rely on OnEnter having created
            // the mask.
            base.OnExit(context);
            gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
            gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
            gameObject.SetActive(true);
            mask.gameObject.SetActive(true);
        }

        public void ReturnCallBack()
        {
            QuameVik.AudioManager.Instance.PlayTone(QuameVik.ToneType.ButtonClick);
            // Tells CustomizeView the return came from the shop before the context is popped.
            CustomizeView.isShoppingEnter=true;
            Singleton<ContextManager>.Instance.Pop();
        }

        /// <summary>
        /// 对按钮和删格界面进行初始化(针对购物系统物品初始化)
        /// </summary>
        public void DecorateInit(DecorateObject dObject)
        {
            // The sprite's native size is fitted into a 360 by 180 box, keeping the aspect ratio
            // when only one side is too large.
            profileImage.sprite = dObject.profileSpriteUi;
            profileImage.SetNativeSize();
            profileImage.transform.localPosition = Vector3.zero;
            float x = Mathf.Clamp(profileImage.rectTransform.sizeDelta.x, 0, 360);
            float y = Mathf.Clamp(profileImage.rectTransform.sizeDelta.y, 0, 180);

            if (x != profileImage.rectTransform.sizeDelta.x)
            {
                if (y == profileImage.rectTransform.sizeDelta.y)
                {
                    // Width too large and height fits: the ratio is 1 - (w - 360) / w, which is
                    // 360 / w. A 720 by 180 image gives a ratio of 0.5 and ends at 360 by 90, and
                    // the second check then leaves it alone because x changed.
                    scaleX = Mathf.Abs(profileImage.rectTransform.sizeDelta.x - 360);
                    scaleRatioX = 1 - scaleX / profileImage.rectTransform.sizeDelta.x;
                    y = profileImage.rectTransform.sizeDelta.y * scaleRatioX;
                }
            }

            if (y != profileImage.rectTransform.sizeDelta.y)
            {
                if (x == profileImage.rectTransform.sizeDelta.x)
                {
                    // Height too large and width fits: a 200 by 360 image gives a ratio of 1 - 180
                    // / 360 = 0.5 and ends at 100 by 180. When both sides are too large, neither
                    // branch runs and both are simply clamped, so 800 by 300 becomes 360 by 180.
                    scaleY = Mathf.Abs(profileImage.rectTransform.sizeDelta.y - 180);
                    scaleRatioY = 1 - scaleY / profileImage.rectTransform.sizeDelta.y;
                    x = profileImage.rectTransform.sizeDelta.x * scaleRatioY;
                }
            }

            profileImage.rectTransform.sizeDelta = new Vector2(x, y);                            

            // For a type not listed below, dType stays none and ShowShopItemMain is not called.
            DecorateType dType = DecorateType.none;
            switch (dObject.type)
            {
                case DecorateType.UpperCloth:
                    dType = DecorateType.UpperCloth;
                    ShowShopItemMain(dObject, dType);
                    // The per-type scale applies on top of the fitted size, e.g. a 360-wide image
                    // at 1.4 shows as 504 wide.
                    profileImage.transform.localScale = Vector3.one * 1.4f;
                    break;

                case DecorateType.Pants:
                    dType = DecorateType.Pants;
                    ShowShopItemMain(dObject, dType);
                    profileImage.transform.localScale = Vector3.one * 2f;
                    break;

                case DecorateType.Hair:
                    dType = DecorateType.Hair;
                    ShowShopItemMain(dObject, dType);
                    profileImage.transform.localScale = Vector3.one;
                    break;

                case DecorateType.Shose:
                    dType = DecorateType.Shose;
                    ShowShopItemMain(dObject, dType);
                    profileImage.transform.localScale = Vector3.one * 2f;
                    break;

                case DecorateType.EyeDecorate:
                    dType = DecorateType.EyeDecorate;
                    ShowShopItemMain(dObject, dType);
                    profileImage.transform.localScale = Vector3.one * 2f;
                    break;

                case DecorateType.MouthDecorate:
                    dType = DecorateType.MouthDecorate;
                    ShowShopItemMain(dObject, dType);
                    profileImage.transform.localScale = Vector3.one * 2f;
                    break;
            }
            //后面是解锁完穿上去的
            buttonCoin.successDelegate = () =>
            {
                // The closure captures this item and dType. Assigning it replaces the handler of
                // any item shown earlier, so the coin button always buys the last item
                // initialized.
                dObject.unlock = true;
                DataCenter.Instance.UnlockObject(ObjectType.Decorate, dType, dObject.id);

                switch (dObject.type)
                {
                    case DecorateType.UpperCloth:
                        // Equipping is exclusive within a category. The bought item is marked in
                        // use and every other entry in the same array is marked not in use, both
                        // on the object and through ChangeDecorateUseStatus. dObject.id must be
                        // the item's index in that array.
                        DataCenter.Instance.GameData.DecorateCollection.upClothArray[dObject.id].inUse = true;
                        DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.UpperCloth, dObject.id, true);
                        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.upClothArray.Length; i++)
                        {
                            if (i != dObject.id)
                            {
                                DataCenter.Instance.GameData.DecorateCollection.upClothArray[i].inUse = false;
                                DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.UpperCloth, i, false);
                            }
                        }
                        // The customize view then shows the change, so CustomizeView.Instance must
                        // exist at this point.
                        CustomizeView.Instance.ChangeDecorate(DecorateType.UpperCloth, dObject.id);                        
                        break;

                    case DecorateType.Hair:
                        DataCenter.Instance.GameData.DecorateCollection.hairArray[dObject.id].inUse = true;
                        DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.Hair, dObject.id, true);
                        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.hairArray.Length; i++)
                        {
                            if (i != dObject.id)
                            {
                                DataCenter.Instance.GameData.DecorateCollection.hairArray[i].inUse = false;
                                DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.Hair, i, false);
                            }
                        }
                        CustomizeView.Instance.ChangeDecorate(DecorateType.Hair,dObject.id);                        
                        break;

                    case DecorateType.Pants:
                        DataCenter.Instance.GameData.DecorateCollection.pantsArray[dObject.id].inUse = true;
                        DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.Pants, dObject.id, true);
                        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.pantsArray.Length; i++)
                        {
                            if (i != dObject.id)
                            {
                                DataCenter.Instance.GameData.DecorateCollection.pantsArray[i].inUse = false;
                                DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.Pants, i, false);
                            }
                        }
                        CustomizeView.Instance.ChangeDecorate(DecorateType.Pants,dObject.id);                        
                        break;

                    case DecorateType.Shose:
                        DataCenter.Instance.GameData.DecorateCollection.shoseArray[dObject.id].inUse = true;
                        DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.Shose, dObject.id, true);
                        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.shoseArray.Length; i++)
                        {
                            if (i != dObject.id)
                            {
                                DataCenter.Instance.GameData.DecorateCollection.shoseArray[i].inUse = false;
                                DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.Shose, i, false);
                            }
                        }
                        CustomizeView.Instance.ChangeDecorate(DecorateType.Shose,dObject.id);                        
                        break;

                    case DecorateType.EyeDecorate:
                        DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray[dObject.id].inUse = true;
                        DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.EyeDecorate, dObject.id, true);
                        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray.Length; i++)
                        {
                            if (i != dObject.id)
                            {
                                DataCenter.Instance.GameData.DecorateCollection.eyeDecorateArray[i].inUse = false;
                                DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.EyeDecorate, i, false);
                            }
                        }
                        CustomizeView.Instance.ChangeDecorate(DecorateType.EyeDecorate,dObject.id);                        
                        break;

                    case DecorateType.MouthDecorate:
                        DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray[dObject.id].inUse = true;
                        DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.MouthDecorate, dObject.id, true);
                        for (int i = 0; i < DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray.Length; i++)
                        {
                            if (i != dObject.id)
                            {
                                DataCenter.Instance.GameData.DecorateCollection.mouthDecorateArray[i].inUse = false;
                                DataCenter.Instance.ChangeDecorateUseStatus(DecorateType.MouthDecorate, i, false);
                            }
                        }
                        CustomizeView.Instance.ChangeDecorate(DecorateType.MouthDecorate,dObject.id);
                        break;
                }
                //加载成就
                DataCenter.Instance.AddAchievement(AchievementType.FashionInsider, 1);
                // Closing goes through ReturnCallBack, so a purchase also plays the click tone and
                // sets the shop-return flag.
                ReturnCallBack();
            };
        }

        /// <summary>
        /// 对按钮和删格界面进行Main部分初始化
        /// </summary>
        void ShowShopItemMain(DecorateObject dObject,DecorateType eType)
        {
            // buttonCoin is reset first. Its cost is overwritten below only when the item has a
            // positive coin cost.
            buttonCoin.Init();
            //达到解锁条件
            if ((!dObject.unlock)
                && (!dObject.forReward)
                && DataCenter.Instance.CurrentProfile.AdsWatched >= dObject.unlockAdsAmout)
            {
                // A locked item that is not reward-only unlocks as soon as the profile's
                // AdsWatched reaches unlockAdsAmout. For example, 5 watched against a need of 5
                // unlocks, while 4 does not, and a need of 0 unlocks on display.
                dObject.unlock = true;
                DataCenter.Instance.UnlockObject(ObjectType.Decorate, eType, dObject.id);
            }
            // Buttons are set up only for locked items. An unlocked item leaves them as the
            // previous item left them.
            if (!dObject.unlock)
            {
                // Undoes the reward layout left by an earlier reward-only item before this item's
                // buttons are set.
                if (isSecondEnter == true)
                {
                    buttonReward.SetActive(false);
                    buttonAds.gameObject.SetActive(true);
                }

                if (dObject.coinCost > 0)
                {
                    buttonCoin.CoinCost = dObject.coinCost;
                }

                // The IAB button is shown only when the item has a product type.
                buttonIab.gameObject.SetActive(dObject.iapProductType != IabProductType.none);
                if (dObject.iapProductType != IabProductType.none)
                {
                    buttonIab.Init(dObject);
                }

                if (dObject.unlockAdsAmout > 0)
                {
                    buttonAds.adsNeedCount = dObject.unlockAdsAmout;
                    buttonAds.enabled = true;
                    // Here ads success only closes the popup.
                    buttonAds.successDelegate = () =>
                    {
                        ReturnCallBack();
                    };
                }

                if (dObject.forReward == true)
                {
                    // Reward-only items show the reward button instead of the ads button. They
                    // also set isSecondEnter so the next locked item restores the ads button.
                    buttonReward.SetActive(true);
                    buttonAds.gameObject.SetActive(false);
                    isSecondEnter = true;
                }
            }
        }

        /// <summary>
        /// 对按钮和删格界面进行初始化(针对枪支购物)
        /// </summary>
        public void GunInit(GunInfo GunObject)
        {
            // The gun preview keeps its native size with a fixed 1.6 scale and no box fitting.
            profileImage.sprite = GunObject.profileSpriteUi;
            profileImage.SetNativeSize();
            profileImage.transform.localScale = Vector3.one * 1.6f;
            profileImage.transform.localPosition = Vector3.zero;

            // Guns pass DecorateType.none. Every listed gun type takes the same path, and a type
            // not listed skips ShowShopItemMain.
            DecorateType eType = DecorateType.none;
            switch (GunObject.gunType)
            {
                case GunType.OTHER:
                    ShowShopItemMain(GunObject, eType);
                    break;

                case GunType.SMG:
                    ShowShopItemMain(GunObject, eType);
                    break;

                case GunType.SHOTGUN:
                    ShowShopItemMain(GunObject, eType);
                    break;

                case GunType.SNIPER:
                    ShowShopItemMain(GunObject, eType);
                    break;

                case GunType.ARLMG:
                    ShowShopItemMain(GunObject, eType);
                    break;

                case GunType.GATLIN:
                    ShowShopItemMain(GunObject, eType);
                    break;

                case GunType.MAGICGUN:
                    ShowShopItemMain(GunObject, eType);
                    break;
            }
            //后面是解锁完穿上去的
            buttonCoin.successDelegate = () =>
            {
                GunObject.unlock = true;
                DataCenter.Instance.UnlockObject(ObjectType.Gun, eType, GunObject.id);
                // Buying with coins also equips the gun by setting the profile's weapon id.
                DataCenter.Instance.CurrentProfile.Weapenid = GunObject.id;
                //加载成就
                DataCenter.Instance.AddAchievement(AchievementType.WeaponMaster, 1);
                ReturnCallBack();
            };
        }

        void ShowShopItemMain(GunInfo GunObject, DecorateType eType)
        {
            // Works like the decoration overload, but unlocks under ObjectType.Gun with the none
            // decoration type.
            buttonCoin.Init();
            //达到解锁条件
            if ((!GunObject.unlock)
                && (!GunObject.forReward)
                && DataCenter.Instance.CurrentProfile.AdsWatched >= GunObject.unlockAdsAmout)
            {
                GunObject.unlock = true;
                DataCenter.Instance.UnlockObject(ObjectType.Gun, eType, GunObject.id);
            }
            if (!GunObject.unlock)
            {
                if (isSecondEnter == true)
                {
                    buttonReward.SetActive(false);
                    buttonAds.gameObject.SetActive(true);
                }

                if (GunObject.coinCost > 0)
                {
                    buttonCoin.CoinCost = GunObject.coinCost;
                }

                buttonIab.gameObject.SetActive(GunObject.iapProductType != IabProductType.none);
                if (GunObject.iapProductType != IabProductType.none)
                {
                    buttonIab.Init(GunObject);
                }

                if (GunObject.unlockAdsAmout > 0)
                {
                    buttonAds.adsNeedCount = GunObject.unlockAdsAmout;
                    buttonAds.enabled = true;
                    buttonAds.successDelegate = () =>
                    {
                        ReturnCallBack();
                    };
                }

                if (GunObject.forReward == true)
                {
                    buttonReward.SetActive(true);
                    buttonAds.gameObject.SetActive(false);
                    isSecondEnter = true;
                }
            }
        }

        /// <summary>
        /// The result and purchase object are not checked. The popup closes after every purchase
        /// end while it is enabled.
        /// </summary>
        void OnIabEnd(bool result, PurchaseObject po)
        {
            ReturnCallBack();
        }
    }
}
