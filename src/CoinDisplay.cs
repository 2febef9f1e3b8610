/*
 * Keeps a text field showing the current profile's coin count. It refreshes on Start, on enable,
 * and on every coinRefreshEvent while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinDisplay : MonoBehaviour {
    public Text coinText;

    // Use this for initialization
    void Start()
    {
        Refresh(0);
    }

    public void Refresh(int gap)
    {
        if (coinText != null)
        {
            coinText.text = DataCenter.Instance.CurrentProfile.CoinCount.ToString();
        }
        if(gap>0)
        {
        }
    }

	void OnEnable()
    {
        Refresh(0);
        DataCenter.Instance.CurrentProfile.coinRefreshEvent += Refresh;
    }

    void OnDisable()
    {
        // Unsubscribing is skipped when DataCenter.Instance is null, so disabling never reaches
        // through a missing instance.
        if (DataCenter.Instance != null)
        {
            DataCenter.Instance.CurrentProfile.coinRefreshEvent -= Refresh;
        }
    }
}
