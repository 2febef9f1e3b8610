/*
 * Shows the coin pack shop. On entry it creates a mask, places the view just in front of it, and
 * builds one row per coin pack in the game data. Each row gets the pack's icon, its coinCost as
 * the price text, and the pack handed to the row's purchase button. Exit and pause both destroy
 * the view and its mask, leaving nothing to resume.
 */
using UnityEngine;
using UnityEngine.UI;
using QuameVik;
namespace QuavaVan
{
    public class BuyCoinView : BaseView
    {

        /// <summary>
        /// Rows created on entry; a non-null array skips rebuilding them.
        /// </summary>
        private GameObject[] buyCoinObjectArray;
        /// <summary>
        /// Indexed in step with the coin pack array, so it needs at least one sprite per pack.
        /// </summary>
        public Sprite[] iconSpriteArray;
        public GameObject itemPrefab;
        public Transform parent;
        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);
            mask = UIMask.Create(maskColor);
            transform.SetSiblingIndex(mask.transform.GetSiblingIndex() + 1);
            PurchaseObject[] poArray = DataCenter.Instance.GameData.iabCoinPackArray;
            if (buyCoinObjectArray == null)
            {
                buyCoinObjectArray = new GameObject[DataCenter.Instance.GameData.iabCoinPackArray.Length];

                for (int i = 0; i < poArray.Length; i++)
                {
                    buyCoinObjectArray[i] = Instantiate(itemPrefab);
                    buyCoinObjectArray[i].transform.SetParent(parent);
                    buyCoinObjectArray[i].transform.localScale = Vector3.one;

                    Transform icon = buyCoinObjectArray[i].transform.Find("icon");
                    Image iconImage = icon.GetComponent<Image>();
                    iconImage.sprite = iconSpriteArray[i];
                    // Resizes the icon's rect to the sprite's own pixel size.
                    iconImage.SetNativeSize();
                    Transform price = buyCoinObjectArray[i].transform.Find("Text");
                    price.GetComponent<Text>().text = poArray[i].coinCost + "";

                    Transform buyButton = buyCoinObjectArray[i].transform.Find("buybutton");
                    ButtonIab bi = buyButton.GetComponent<ButtonIab>();
                    // The button receives the whole pack object that the row's price was read
                    // from.
                    bi.Init(poArray[i]);
                }
            }
        }
        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            Destroy(gameObject);
            Destroy(mask.gameObject);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
            Destroy(gameObject);
            Destroy(mask.gameObject);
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

    }

}
