/*
 * Buy button for one in-app product. Init stores the purchase and shows a localized label plus the
 * price tag, looked up by the product type's index. A click plays a sound and starts the purchase
 * through the plugin.
 */
using UnityEngine;
using UnityEngine.UI;
using QuameVik;

public class ButtonIab : MonoBehaviour {

    PurchaseObject purchaseObject;
    public Text priceText;
    // Use this for initialization
    void Start () {
        GetComponent<Button>().onClick.AddListener(()=> {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            PluginManager.Instance.BuyProduct(purchaseObject);
        });
	}

    public void Init(PurchaseObject po)
    {
        purchaseObject = po;
        IapProduct iapProduct = DataCenter.Instance.GameData.iapProductArray[(int)po.iapProductType];
        priceText.text = LTLocalization.GetText("136") + ":" + iapProduct.priceTag;
    }
}
