/*
 * Context for UIType.QuitGameMenu, pushed by the main menu on Escape.
 */
using UnityEngine;

namespace QuavaVan
{
    public class QuitGameContext : BaseContext
    {
        public QuitGameContext() : base(UIType.QuitGameMenu)
        {
        }
    }
}
