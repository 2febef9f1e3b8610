/*
 * Shows a purchase popup for one power-up. PropInit sets the power-up's picture and prepares the
 * coin and in-app purchase buttons from its config entry. It also installs a coin-success handler
 * that adds one to that power-up's count, saves it through DataCenter and closes the popup. The
 * view listens for the plugin's purchase-end event only while its GameObject is enabled, and it
 * closes on any such event. Entry and exit show and hide the view and its mask, reusing both
 * across visits.
 */
using UnityEngine;
using UnityEngine.UI;
using QuameVik;
namespace QuavaVan
{
    public class BuyPropView : BaseView
    {
        public Image profileImage;
        public ButtonIab buttonIab;
        public ButtonCoin buttonCoin;
        /// <summary>
        /// Holds the most recently awakened view and is set back to null when any view is
        /// destroyed.
        /// </summary>
        public static BuyPropView Instance;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            Instance = null;
        }
        void OnEnable()
        {
            // Subscribing here and removing in OnDisable ties the handler to the GameObject being
            // active, which OnEnter and OnExit switch. This keeps the plugin from calling into a
            // disabled or destroyed view.
            PluginManager.Instance.purchaseEndDelegate += OnIabEnd;
        }

        void OnDisable()
        {
            PluginManager.Instance.purchaseEndDelegate -= OnIabEnd;
        }

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);
            // The first entry creates the mask and later entries reactivate it, so one mask serves
            // every visit.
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
            Singleton<ContextManager>.Instance.Pop();
        }

        /// <summary>
        /// The sprite comes from powerUpPropsArray at the enum's integer value, so that array must
        /// be ordered like PowerUpPropsType. Every case sets native size, zero rotation and scale
        /// 2, except Shield at 0.8, and then calls ShowPropMain.
        /// </summary>
        public void PropInit(PowerUpPropsType propType)
        {
            switch (propType)
            {
                case PowerUpPropsType.Transparent:
                    profileImage.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].profileSprite;
                    profileImage.SetNativeSize();
                    profileImage.transform.localScale = Vector3.one * 2;
                    profileImage.transform.localEulerAngles = Vector3.zero;
                    ShowPropMain(propType);
                    break;
                case PowerUpPropsType.ThreeJump:
                    profileImage.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].profileSprite;
                    profileImage.SetNativeSize();
                    profileImage.transform.localScale = Vector3.one * 2;
                    profileImage.transform.localEulerAngles = Vector3.zero;
                    ShowPropMain(propType);
                    break;
                case PowerUpPropsType.AddLife:
                    profileImage.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].profileSprite;
                    profileImage.SetNativeSize();
                    profileImage.transform.localScale = Vector3.one * 2;
                    profileImage.transform.localEulerAngles = Vector3.zero;
                    ShowPropMain(propType);
                    break;
                case PowerUpPropsType.JetPack:
                    profileImage.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].profileSprite;
                    profileImage.SetNativeSize();
                    profileImage.transform.localEulerAngles = Vector3.zero;
                    profileImage.transform.localScale = Vector3.one * 2;
                    ShowPropMain(propType);
                    break;
                case PowerUpPropsType.MiniMize:
                    profileImage.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].profileSprite;
                    profileImage.SetNativeSize();
                    profileImage.transform.localScale = Vector3.one * 2;
                    profileImage.transform.localEulerAngles = Vector3.zero;
                    ShowPropMain(propType);
                    break;
                case PowerUpPropsType.Shield:
                    profileImage.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].profileSprite;
                    profileImage.SetNativeSize();
                    profileImage.transform.localScale = Vector3.one * 0.8f;
                    profileImage.transform.localEulerAngles = Vector3.zero;
                    ShowPropMain(propType);
                    break;
                case PowerUpPropsType.SpeedUp:
                    profileImage.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].profileSprite;
                    profileImage.SetNativeSize();
                    profileImage.transform.localScale = Vector3.one * 2;
                    profileImage.transform.localEulerAngles = Vector3.zero;
                    ShowPropMain(propType);
                    break;
            }
            // Assigning rather than adding replaces the handler from any earlier PropInit, so only
            // the current power-up is credited. The lambda captures propType.
            buttonCoin.successDelegate = () =>
            {

                switch (propType)
                {
                    case PowerUpPropsType.Transparent:
                        // The config count is raised first and the new value is passed on; for
                        // example, a count of 3 becomes 4 and ChangePropsCount receives 4.
                        DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].count += 1;
                        DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.Transparent, DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Transparent].count);
                        break;
                    case PowerUpPropsType.ThreeJump:
                        DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].count += 1;
                        DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.ThreeJump, DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.ThreeJump].count);
                        break;
                    case PowerUpPropsType.AddLife:
                        DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].count += 1;
                        DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.AddLife, DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.AddLife].count);
                        break;
                    case PowerUpPropsType.JetPack:
                        DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].count += 1;
                        DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.JetPack, DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.JetPack].count);
                        break;
                    case PowerUpPropsType.MiniMize:
                        DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].count += 1;
                        DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.MiniMize, DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.MiniMize].count);
                        break;
                    case PowerUpPropsType.Shield:
                        DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].count += 1;
                        DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.Shield, DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.Shield].count);
                        break;
                    case PowerUpPropsType.SpeedUp:
                        DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].count += 1;
                        DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.SpeedUp, DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)PowerUpPropsType.SpeedUp].count);
                        break;
                }
                // After crediting, the popup closes by the same path as the return button, click
                // sound included.
                ReturnCallBack();
            };
        }
        private void ShowPropMain(PowerUpPropsType propType)
        {
            // Init runs first, and CoinCost is then applied only when positive. A cost of zero or
            // less leaves whatever Init set.
            buttonCoin.Init();
            // Looked up by the enum's integer value, the same indexing PropInit uses for the
            // sprite.
            PowerUpProps config = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)propType];
            if (config.coinCost > 0)
            {
                buttonCoin.CoinCost = config.coinCost;
            }
            // The none value marks a power-up with no in-app product, so its IAP button is not
            // initialised.
            if (config.iapProductType != IabProductType.none)
            {
                buttonIab.Init(config);
            }
        }
        /// <summary>
        /// The result and purchase object are ignored, so any end of an in-app purchase, successful
        /// or not, closes the popup.
        /// </summary>
        void OnIabEnd(bool result, PurchaseObject po)
        {
            ReturnCallBack();
        }
    }

}
