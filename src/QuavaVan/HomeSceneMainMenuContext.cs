/*
 * Context binding UIType.HomeSceneMainMenu, pushed to open the home main menu.
 */
using UnityEngine;

namespace QuavaVan
{
    public class HomeSceneMainMenuContext : BaseContext
    {
        public HomeSceneMainMenuContext() : base(UIType.HomeSceneMainMenu)
        {
        }
    }
}
