/*
 * Context for UIType.LeftCornerMenu, pushed to open the daily gift panel.
 */
using UnityEngine;

namespace QuavaVan
{
    public class LeftCornerContext : BaseContext
    {
        public LeftCornerContext() : base(UIType.LeftCornerMenu)
        {
        }
    }
}
