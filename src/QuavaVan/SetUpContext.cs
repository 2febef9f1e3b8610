/*
 * Context for UIType.SetUpMenu, pushed by the main menu's SetUPCallBack.
 */
using UnityEngine;

namespace QuavaVan
{
    public class SetUpContext : BaseContext
    {
        public SetUpContext() : base(UIType.SetUpMenu)
        {
        }
    }
}
