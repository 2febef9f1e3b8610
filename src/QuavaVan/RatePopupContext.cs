/*
 * Context for UIType.RateMenu, which opens the rate-us popup.
 */
using UnityEngine;

namespace QuavaVan
{
    public class RatePopupContext : BaseContext
    {
        public RatePopupContext() : base(UIType.RateMenu)
        {
        }
    }
}
