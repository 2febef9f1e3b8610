using System.Collections.Generic;
using UnityEngine;

namespace QuavaVan
{
	/// <summary>
	/// One view per UIType under the scene's UIRoot, loaded on first use or when destroyed.
	/// </summary>
	public class UIManager
	{
		Transform uiRoot;
		Dictionary<UIType, GameObject> uiDict = new Dictionary<UIType, GameObject>();

		UIManager()
		{
			uiRoot = GameObject.Find("UIRoot").transform;
		}

		public GameObject GetSingleUI(UIType uiType)
		{
			GameObject go;
			if (!uiDict.TryGetValue(uiType, out go) || go == null)
			{
				go = Object.Instantiate(Resources.Load<GameObject>(uiType.Path));
				go.transform.SetParent(uiRoot, false);
				go.name = uiType.Name;
				uiDict[uiType] = go;
			}
			return go;
		}
	}

	/// <summary>
	/// Stack of open views: Push pauses the top and enters the new one, Pop resumes the one below.
	/// </summary>
	public class ContextManager
	{
		public static ContextManager Instance => Singleton<ContextManager>.Instance;

		Stack<BaseContext> contextStack = new Stack<BaseContext>();

		static BaseView GetView(BaseContext context)
		{
			return Singleton<UIManager>.Instance.GetSingleUI(context.ViewType).GetComponent<BaseView>();
		}

		public void Push(BaseContext nextContext)
		{
			if (contextStack.Count != 0)
				GetView(contextStack.Peek()).OnPause(contextStack.Peek());
			contextStack.Push(nextContext);
			GetView(nextContext).OnEnter(nextContext);
		}

		public void Pop()
		{
			if (contextStack.Count != 0)
			{
				BaseContext curContext = contextStack.Pop();
				GetView(curContext).OnExit(curContext);
			}
			if (contextStack.Count != 0)
				GetView(contextStack.Peek()).OnResume(contextStack.Peek());
		}

		public void ClearStack()
		{
			contextStack.Clear();
		}
	}
}
