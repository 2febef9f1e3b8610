/*
 * Button that offers a rewarded ad. Init stores the label and the success callback and starts the
 * plugin's IsReardAdsAvailable coroutine with the button's text. A click plays a sound and shows
 * the ad. On success it adds one WatchAds achievement step and then runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using QuameVik;

public class ButtonWatchAds : MonoBehaviour {

    public Button button;
    public Text buttonText;
    
    private string availableText;
    private Action successDelegate;
    
    // Use this for initialization
    void Start () {
        button.onClick.AddListener(()=> {
            AudioManager.Instance.PlayTone(ToneType.ButtonClick);

            PluginManager.Instance.ShowRewardAds(
                () => {
                    DataCenter.Instance.AddAchievement(AchievementType.WatchAds, 1);
                    successDelegate();
                });
        });
	}

    public void Init(string text, Action cb)
    {
        availableText = text;
        successDelegate = cb;
        StartCoroutine(PluginManager.Instance.IsReardAdsAvailable(buttonText, availableText));
    }
}
