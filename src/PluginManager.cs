using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene singleton in front of the billing service and the ad network.
/// </summary>
public class PluginManager : MonoBehaviour
{
    public static PluginManager Instance;

    const string KEY_ADS_DISABLE = "ads_disable";

    public Action<bool, PurchaseObject> purchaseEndDelegate;

    public bool AdsDisable
    {
        get { return PlayerPrefs.HasKey(KEY_ADS_DISABLE); }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// The billing service needs no set-up.
    /// </summary>
    public void InitIab()
    {
    }

    /// <summary>
    /// Raises purchaseEndDelegate with the service's answer and the same object.
    /// </summary>
    public void BuyProduct(PurchaseObject po)
    {
        Services.Billing.Purchase(po.iapProductType.ToString(), result =>
        {
            if (purchaseEndDelegate != null)
            {
                purchaseEndDelegate(result, po);
            }
        });
    }

    public void SetDontShowAds()
    {
        PlayerPrefs.SetInt(KEY_ADS_DISABLE, 1);
    }

    /// <summary>
    /// Calls onRewarded only when the ad was watched to the end.
    /// </summary>
    public void ShowRewardAds(Action onRewarded)
    {
        Services.Ads.ShowRewarded(watched =>
        {
            if (watched)
            {
                onRewarded();
            }
        });
    }

    public IEnumerator IsReardAdsAvailable(Text label, string availableText)
    {
        while (!Services.Ads.RewardedReady)
        {
            label.text = "...";
            yield return null;
        }
        label.text = availableText;
    }

    public void RequestInterstitial(AdsPosition pos)
    {
        if (!AdsDisable)
        {
            Services.Ads.ShowInterstitial(pos.ToString());
        }
    }
}
