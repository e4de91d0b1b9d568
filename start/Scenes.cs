using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What the game's scenes hold. Scene files are not written: the boot scene is built here with the
/// objects GameMain.Awake and the managers look up by name, and a loaded scene gets what it must hold.
/// </summary>
public static class Scenes
{
    #region Boot scene
    public static void BuildBoot()
    {
        // GameMain, with the reward cube it animates.
        GameObject main = new GameObject("GameMain");
        GameMain gameMain = main.AddComponent<GameMain>();
        gameMain.IPAdress = "127.0.0.1";
        gameMain.Port = 9933;
        gameMain.Zone = "Game";
        Child(main, "Reward_Cube").AddComponent<Animator>();

        // NGUI's root with the login screen and the common UI.
        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.layer = LayerMask.NameToLayer("UI");
        uiRoot.AddComponent<UIRoot>().manualHeight = 720;
        View(uiRoot, "UI/UI000_Common", "UI000_Common");
        View(uiRoot, "UI/UI001_Login", "UI001_Login");

        // Cameras.
        new GameObject("UI3DCamera").AddComponent<Camera>();
        GameObject mapCamera = new GameObject("UI3DMapCamera");
        mapCamera.AddComponent<Camera>();
        mapCamera.AddComponent<UnityStandardAssets.Utility.SmoothFollow>();
        new GameObject("UIDialogue3DCamera").AddComponent<Camera>();
        new GameObject("UI3DSlimeEatCamera").AddComponent<Camera>();
        GameObject uiCamera = new GameObject("UICameraCom");
        uiCamera.transform.SetParent(uiRoot.transform);  // NGUI's camera sits under UI Root, so it outlives scene loads
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICamera>();
        new GameObject("UICamReward").AddComponent<Camera>();
        new GameObject("UICameraAlert").AddComponent<Camera>();

        // Markers: the camp map's origin, the title monster's path, the slime's walk points.
        new GameObject("MapOriginPos").AddComponent<LocalCampStage>();
        TweenPosition path = new GameObject("GameStartMonPos").AddComponent<TweenPosition>();
        path.from = new Vector3(-8f, 0f, 0f);
        path.to = new Vector3(8f, 0f, 0f);
        path.duration = 12f;
        path.enabled = false;
        new GameObject("MonPlaceTween").AddComponent<TweenPosition>().enabled = false;
        // The eat screen's slime walks between these; the first is where it appears and evolves.
        GameObject points = new GameObject("SlimeMovePoints");
        for (int i = 0; i < 4; i++)
            Child(points, "Point_" + i).transform.position = new Vector3(-201f + i, 0f, 3f + (i % 2));

        // The three lights the quality toggles switch.
        for (int i = 1; i <= 3; i++)
            new GameObject("llight_" + i).AddComponent<Light>();

        // Managers, each on its own object.
        new GameObject("ParticleManager").AddComponent<ParticlePool>();
        GameObject sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        new GameObject("CorutineInstance").AddComponent<CorutineInstance>();
        new GameObject("ItemManager").AddComponent<ItemManager>();
        new GameObject("NatureAbilityManager").AddComponent<NatureAbilityManager>();
        new GameObject("IAPManager").AddComponent<IAPManager>();
        new GameObject("ADManager").AddComponent<ADManager>();
        new GameObject("DrameniaDebug").AddComponent<DrameniaDebug>();
        new GameObject("SolvariaDebug").AddComponent<SolvariaDebug>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void View(GameObject parent, string path, string name)
    {
        GameObject go = NGUITools.AddChild(parent, (GameObject)Resources.Load(path));
        go.name = name;
    }
    #endregion

    #region Loaded scenes
    /// <summary>The Battle scene's lights and main camera; the Main scene holds nothing of its own.</summary>
    public static void BuildLoaded(string scene)
    {
        if (scene != "Battle")
            return;
        new GameObject("Directional light").AddComponent<Light>();
        new GameObject("Spotlight").AddComponent<Light>();
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
    }
    #endregion
}
