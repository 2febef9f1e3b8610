/*
 * Shows how many rewarded ads the profile has watched against a target count, and lets the player
 * watch one more. A click plays a sound and asks the plugin for a rewarded ad. On success, the
 * profile's watch count rises and successDelegate runs. The display refreshes on enable and
 * whenever the profile raises adsCountRefreshDelegate while this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using QuameVik;

public class ButtonAdsProgress : MonoBehaviour {

    public Image progressBar;
    public Text progressText;
    [HideInInspector]
    public Action successDelegate;

    [HideInInspector]
    public int adsNeedCount;

    // Use this for initialization
    void Start()
    {
        Refresh();
        GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);
            PluginManager.Instance.ShowRewardAds(() => {
                DataCenter.Instance.CurrentProfile.AdsWatched++;
                successDelegate();
            });
        });
    }

    void OnEnable()
    {
        Refresh();
        DataCenter.Instance.CurrentProfile.adsCountRefreshDelegate += Refresh;
    }

    void OnDisable()
    {
        DataCenter.Instance.CurrentProfile.adsCountRefreshDelegate -= Refresh;
    }

    private void Refresh()
    {
        int currentCount = DataCenter.Instance.CurrentProfile.AdsWatched;
        if (progressBar != null)
        {
            // Example: 2 ads watched with 5 needed gives a fill of 0.4 and the text 2/5.
            progressBar.fillAmount = (float)currentCount / adsNeedCount;
            progressText.text = currentCount + "/"+ adsNeedCount;
        }
    }
}
