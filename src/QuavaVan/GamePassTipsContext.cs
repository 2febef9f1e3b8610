/*
 * Declares the context that opens the menu of type UIType.GamePassTipsMenu.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuameVik;

namespace QuavaVan
{
    public class GamePassTipsContext : BaseContext
    {
        public GamePassTipsContext() : base(UIType.GamePassTipsMenu)
        {

        }
    }
}
