using UnityEngine;

namespace QuavaVan
{
	/// <summary>
	/// One instance of T: Instance builds it on first read, Create builds a fresh one.
	/// </summary>
	public static class Singleton<T> where T : class
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					Create();
				return instance;
			}
		}

		public static void Create()
		{
			instance = (T)System.Activator.CreateInstance(typeof(T), true);
		}
	}

	/// <summary>
	/// An entry of the UI stack, naming the view it opens.
	/// </summary>
	public class BaseContext
	{
		public readonly UIType ViewType;

		public BaseContext(UIType viewType)
		{
			ViewType = viewType;
		}
	}

	/// <summary>
	/// A view of the UI stack; each view shows, hides or destroys itself in its overrides.
	/// </summary>
	public abstract class BaseView : MonoBehaviour
	{
		public static bool isReward;
		public UIMask mask;
		public Color maskColor;

		public virtual void OnEnter(BaseContext context) { }

		public virtual void OnExit(BaseContext context) { }

		public virtual void OnPause(BaseContext context) { }

		public virtual void OnResume(BaseContext context) { }

		public void DestroySelf()
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// A view's prefab: loaded from Resources at Path, its instance named Name.
	/// </summary>
	public class UIType
	{
		public readonly string Name;
		public readonly string Path;

		UIType(string name)
		{
			Name = name;
			Path = "View/" + name;
		}

		public static readonly UIType StartSceneMenu = new UIType("StartSceneView");
		public static readonly UIType HomeSceneMainMenu = new UIType("HomeSceneMainMenuView");
		public static readonly UIType AchievementMenu = new UIType("AchievementPopupView");
		public static readonly UIType BuyCoinMenu = new UIType("BuyCoinView");
		public static readonly UIType BuyPropMenu = new UIType("BuyPropView");
		public static readonly UIType CustomizeMenu = new UIType("CustomizeView");
		public static readonly UIType DailyRewardBigboxMenu = new UIType("DailyRewardBigboxView");
		public static readonly UIType FailMenu = new UIType("FailPopupView");
		public static readonly UIType FightSceneMenu = new UIType("FightSceneView");
		public static readonly UIType FreeChestMenu = new UIType("FreeChestView");
		public static readonly UIType GamePassTipsMenu = new UIType("GamePassTipsView");
		public static readonly UIType LeftCornerMenu = new UIType("LeftCornerView");
		public static readonly UIType PauseMenu = new UIType("PauseView");
		public static readonly UIType QuitGameMenu = new UIType("QuitGameView");
		public static readonly UIType RateMenu = new UIType("RatePopupView");
		public static readonly UIType SetUpMenu = new UIType("SetUpView");
		public static readonly UIType ShoppingMenu = new UIType("ShoppingPopupView");
		public static readonly UIType SpecialRewardMenu = new UIType("SpecialRewardView");
		public static readonly UIType VictoryMenu = new UIType("VictoryView");
	}
}
