using UnityEngine;

namespace QuavaVan
{
	/// <summary>
	/// Start scene bootstrap: creates the UI manager and opens the start screen.
	/// </summary>
	public class StartSceneUIManager : MonoBehaviour
	{
		void Start()
		{
			Singleton<UIManager>.Create();
			Singleton<ContextManager>.Instance.Push(new StartSceneContext());
		}
	}
}
