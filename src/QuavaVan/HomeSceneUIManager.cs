/*
 * Bootstraps the home scene: it creates UIManager, pushes the main menu, adds one GameTimes
 * achievement and picks the canvas scaler's match axis.
 */
using UnityEngine;
using QuavaVan;

namespace QuavaVan
{
	public class HomeSceneUIManager : MonoBehaviour
	{
		void Start()
		{
			Singleton<UIManager>.Create();
			Singleton<ContextManager>.Instance.Push(new HomeSceneMainMenuContext());
			DataCenter.Instance.AddAchievement(AchievementType.GameTimes, 1);

			float maxWidth = 1370;
			float maxHeight = 768;
			float curWidth = 0;
			float curHeight = 0;
			float widthFactor = 0;

			curWidth = Screen.width;
			curHeight = Screen.height;
			float aspWidth = maxWidth / maxHeight;
			float aspCur = curWidth / curHeight;
			// 1370/768 is about 1.78, so a narrower screen such as 4:3 (1.33) makes widthFactor
			// nonzero and matches width (0); any other screen matches height (1).
			if(aspCur<aspWidth)
				widthFactor=aspWidth/aspCur;

			UnityEngine.UI.CanvasScaler cs =transform.GetComponent<UnityEngine.UI.CanvasScaler>();
			if(widthFactor==0)
				cs.matchWidthOrHeight = 1;
			else
				cs.matchWidthOrHeight = 0;
		}

		void OnDestroy()
		{
			if(DataCenter.Instance!=null)
				DataCenter.Instance.UpdateAchievement();
		}
	}
}
