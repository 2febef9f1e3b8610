// The host's scenes: the roots the game's code expects in each scene, with their inspector values
// (scenes themselves are not written; this plays the part of the scene files).
using System;
using QuameVik;
using QuavaVan;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Makes the host build scenes and loads the first one.</summary>
    public static void Start(string scene)
    {
        PlayerLoop.SceneBuilder = Build;
        SceneManager.LoadScene(scene);
        PlayerLoop.Step();
    }

    public static void Build(string scene)
    {
        var roots = new System.Collections.Generic.List<GameObject>();
        GameObject Root(string name, params Type[] types)
        {
            GameObject g = new GameObject(name);
            g.SetActive(false);
            foreach (Type t in types) g.AddComponent(t);
            roots.Add(g);
            return g;
        }
        // Kept across scene loads by the game itself: made only when the first scene starts.
        if (DataCenter.Instance == null) Root("DataCenter", typeof(DataCenter), typeof(PluginManager));
        if (SceneLoader.Instance == null) Root("SceneLoader", typeof(SceneLoader));
        Root("ClaimTimerHelper", typeof(ClaimTimerHelper)).GetComponent<ClaimTimerHelper>().claimTimerArray = new[]
        {
            new ClaimTimer { timerType = ClaimTimerType.DailyGift, slotName = "daily_gift", period = 86400, startAvailable = true },
            new ClaimTimer { timerType = ClaimTimerType.FreeChest, slotName = "free_chest", period = 14400, startAvailable = true },
            new ClaimTimer { timerType = ClaimTimerType.SpecialReward1, slotName = "special_reward_1", period = 259200 },
            new ClaimTimer { timerType = ClaimTimerType.SpecialReward2, slotName = "special_reward_2", period = 259200 },
        };
        Root("AudioManager", typeof(AudioManager));

        GameObject canvas = Root("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        canvas.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        GameObject uiRoot = new GameObject("UIRoot", typeof(RectTransform)) { tag = "UIRoot" };
        uiRoot.transform.SetParent(canvas.transform, false);
        switch (scene)
        {
            case "start_scene":
                canvas.AddComponent<StartSceneUIManager>();
                break;
            case "home_scene":
                canvas.AddComponent<HomeSceneUIManager>();
                break;
        }
        foreach (GameObject g in roots) g.SetActive(true);
    }
}
