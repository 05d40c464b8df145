/*
 * Boots the game. On Start it optionally runs the version update, then loads the Main scene and
 * afterwards shows the login UI, the start video if it was not yet watched, and the looping main
 * background sound. The object persists across scene loads, Escape exits the game, and destroying
 * the object saves player progress.
 */
using UnityEngine;

public class CGameManager : MonoSingleton<CGameManager> {
    private GameType gameType;
    public GameType CGameType
    {
        get
        {
            return gameType;
        }
        set
        {
            gameType = value;
        }
    }

    public bool isShowOperaEditor;
    public bool isTestMode;

    void Start()
    {
        if (Const.UpdateMode)
        {
            VersionManager.instance.Init();
            VersionManager.instance.StartVersionUpdate();
        }
        //先加载主界面所需资源
        MonoSingleton<LoadUIManager>.Instance.OnLoadSceneVirtual("Main", () => {
            Singleton<UIManager>.Instance.ShowUI<LoginUI>();
            // PlayedStartVideo is passed as the callback that marks the video as watched and saves
            // that flag, so the video keeps showing on each start until that callback has run
            // once.
            if (!Singleton<GameDataManager>.Instance.isPlayedStartVideo)
                Singleton<UIManager>.Instance.ShowUI<VideoUI>().Init(Singleton<GameDataManager>.Instance.PlayedStartVideo);
            Singleton<SoundManager>.Instance.Play2DSound(Common.main_ui_sound, 1.0f, Vector3.zero, true);
        });
        DontDestroyOnLoad(gameObject);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            NativeClass.GameExit();
        }
    }

    /// <summary>
    /// 程序初始化完成后，开始游戏
    /// </summary>
    public void Init()
    {
        Singleton<GameDataManager>.Instance.Init();
        MonoSingleton<MyNetworkManager>.Instance.Init();
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "MTG");
    }

    void OnDestroy()
    {
        Singleton<GameDataManager>.Instance.Recycle();
    }
}
