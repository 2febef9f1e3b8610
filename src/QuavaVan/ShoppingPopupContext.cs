/*
 * Context tied to UIType.ShoppingMenu, pushed by ShopItemManager's buy button.
 */
using UnityEngine;

namespace QuavaVan
{
	public class ShoppingPopupContext : BaseContext 
	{
		public ShoppingPopupContext() : base(UIType.ShoppingMenu)
		{

		}


	}

}
