/*
 * Coin-priced button. Setting CoinCost shows or hides the button and writes the price. A click
 * spends that many coins from the profile and runs successDelegate. When coins fall short, it
 * opens the buy-coin context instead.
 */
using UnityEngine;
using UnityEngine.UI;
using QuameVik;

namespace QuavaVan
{
    public class ButtonCoin : MonoBehaviour
    {
        private int coinCost;
        private Button button;
        public Text coinText;
        public System.Action successDelegate;

        public int CoinCost
        {
            get
            {
                return coinCost;
            }

            set
            {
                coinCost = value;
                // The button is shown only while there is a price.
                gameObject.SetActive(coinCost > 0);
                coinText.text = coinCost + string.Empty;
            }
        }

        // Use this for initialization
        void Start()
        {
            button = gameObject.GetComponent<Button>();
            button.onClick.AddListener(
                () =>
                {
                    AudioManager.Instance.PlayTone(ToneType.ButtonClick);

                    // The check is inclusive: with 50 coins and a cost of 50 the purchase goes
                    // through and leaves 0.
                    if (DataCenter.Instance.CurrentProfile.CoinCount >= coinCost)
                    {
                        DataCenter.Instance.CurrentProfile.CoinCount -= coinCost;
                        if (successDelegate != null)
                        {
                            successDelegate();
                        }
                    }
                    else
                    {
                        // Nothing is spent on this path and successDelegate does not run.
                        Singleton<ContextManager>.Instance.Push(new BuyCoinContext());
                    }
                }
            );
        }

        void OnEnable()
        {
            // Rewrites the price whenever the object is re-enabled, from the stored cost rather
            // than from the profile.
            coinText.text = coinCost + string.Empty;
        }



        /// <summary>
        /// Clears the price, so the button stays hidden until a price is given.
        /// </summary>
        public void Init()
        {
            CoinCost = 0;
        }
    }
}
