// The host's scenes: the roots the game's code expects in each scene, with their inspector values
// (scenes themselves are not written; this plays the part of the scene files).
using System;
using System.Collections.Generic;
using QuameVik;
using QuavaVan;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>Makes the host build scenes and loads the first one.</summary>
    public static void Start(string scene)
    {
        PlayerLoop.SceneBuilder = Build;
        SceneManager.LoadScene(scene);
        PlayerLoop.Step();
    }

    /// <summary>A root object, inactive until the whole scene is built, so Awake sees its inspector values.</summary>
    static GameObject Root(string name, params Type[] types)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        foreach (Type t in types) g.AddComponent(t);
        roots.Add(g);
        return g;
    }

    static GameObject Instance(string prefab, Transform parent = null)
    {
        GameObject g = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefab), parent);
        g.name = prefab.Substring(prefab.LastIndexOf('/') + 1);
        return g;
    }

    public static void Build(string scene)
    {
        roots.Clear();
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
        Root("EffectManager", typeof(EffectManager));

        GameObject canvas = Root("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        canvas.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        GameObject uiRoot = new GameObject("UIRoot", typeof(RectTransform)) { tag = "UIRoot" };
        uiRoot.transform.SetParent(canvas.transform, false);
        switch (scene)
        {
            case "start_scene": StartScene(canvas); break;
            case "home_scene": HomeScene(canvas); break;
            case "fight_scene": FightScene(canvas); break;
        }
        foreach (GameObject g in roots) g.SetActive(true);
    }

    static void StartScene(GameObject canvas)
    {
        canvas.AddComponent<StartSceneUIManager>();
    }

    static void HomeScene(GameObject canvas)
    {
        canvas.AddComponent<HomeSceneUIManager>();
        roots.Add(Instance("Prefab/Map/home_map"));
    }

    static void FightScene(GameObject canvas)
    {
        // Started on fight_scene directly: level 0 and the GameData come from TestSuite, whose Start runs before StageManager's.
        if (DataCenter.Instance == null || DataCenter.Instance.GameData == null) Root("TestSuite", typeof(TestSuite));
        Root("StageManager", typeof(StageManager));
        GameObject cam = Root("Main Camera", typeof(Camera), typeof(CameraMove));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 2, -10);
        CameraMove move = cam.GetComponent<CameraMove>();
        move.moveWithPlayerConfig = new CameraMoveWithPlayerConfig();
        move.cameraShakeConfig = new CameraShakeConfig { shakeTime = 0.3f, shakeAmount = 0.1f, decreaseFactor = 1 };
        GameObject bg = Root("BackGround", typeof(BackGroundManager));
        foreach (string layer in new[] { "bg_far", "bg_near" }) new GameObject(layer, typeof(SpriteRenderer)).transform.SetParent(bg.transform);
        Instance("Prefab/UI/Prefab_MobielInput", canvas.transform);
        // The canvas goes last (SetParent makes it the last root): MobielInput starts after TestSuite, and on leaving the
        // scene the views go before StageManager, which FightSceneView.OnDisable reads.
        canvas.transform.SetParent(null);
    }
}
