/*
 * Unity start-up component. Awake sets the asset loading modes, device options, quality settings
 * and the frame limit, then initializes the quality and chat managers. Start then builds or keeps
 * the persistent scene objects, initializes the SDK managers and reserves a move to LoginStage.
 * The remaining public members read start-up options from PlayerPrefs and find the Startup
 * instance by the name of its GameObject.
 */
using System.IO;
using GameMessage.Private;
using Teldetec.Framework.Stage;
using UnityEngine;

public class Startup : MonoBehaviour
{
    public bool UseSDPath;

    private readonly string MAIN_GO_NAME = "@MainFrameWork";
    private readonly string UI_ROOT_NAME = "UI Root (2D)";
    private readonly string UIEVENT_NAME = "UIEvent";

    public bool AutoLogin = true;
    public string LOAD_LOCAL_PATH = string.Empty;
    public string LOAD_SD_PATH = string.Empty;

    [HideInInspector]
    public string key_LocalPath = "LOAD_LOCAL_PATH";
    [HideInInspector]
    public string key_SDPath = "LOAD_SD_PATH";
    [HideInInspector]
    public string key_AutoLogin = "AutoLogin";
    [HideInInspector]
    public string key_UseSDPath = "UseSDPath";

    /// <summary>
    /// Sets object, sound and scene loading to synchronous asset-bundle loads, with the loader root
    /// at the persistent data path.
    /// </summary>
    private void ResLoadTypeSettings()
    {
        TsLoader.localRoot = Application.persistentDataPath;
        TsLoaderManager.Instance.ObjectLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync;
        TsLoaderManager.Instance.SoundLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync;
        TsLoaderManager.Instance.SceneLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync;
    }

    void Awake()
    {
        ResLoadTypeSettings();
        NrTSingleton<AndroidNavigationBarManager>.Instance.DisableNavUI();
        NrTSingleton<LoginStageWorker>.Instance.SetAutoLogin(true);

        // Any "shader" folder left under the persistent data path is removed, together with
        // everything inside it, on every launch.
        string shaderPath = Application.persistentDataPath + "/shader";
        if (Directory.Exists(shaderPath))
        {
            Directory.Delete(shaderPath, true);
        }

        // An aspect ratio of height over width of 0.65 or more counts as a pad. For example,
        // 768/1024 = 0.75 gives a pad, and 1080/1920 = 0.5625 does not.
        float screenRatio = (float)Screen.height / (float)Screen.width;
        if (screenRatio >= 0.65f)
        {
            UITool.IsPad = true;
        }
        else
        {
            UITool.IsPad = false;
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;

        // Selects quality level 3, then switches off anti-aliasing, pixel lights, anisotropic
        // filtering and vsync.
        QualitySettings.SetQualityLevel(3);
        QualitySettings.antiAliasing = 0;
        QualitySettings.pixelLightCount = 0;
        QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
        QualitySettings.vSyncCount = 0;

        // Sets a default of 30 frames before TakeOffFrame is called.
        FrameLimitManager.Instance.SetDefaultFrame(30);
        FrameLimitManager.Instance.TakeOffFrame();
        QualityManager.Instance.Initialize();
        ChatManager.Instance.Initialize();
    }

    void Start()
    {
        // The main framework object is created only if none with this name exists yet, so a second
        // Startup does not create a duplicate.
        GameObject mainObject = GameObject.Find(MAIN_GO_NAME);
        if (mainObject == null)
        {
            mainObject = new GameObject(MAIN_GO_NAME);
            mainObject.AddComponent<MainFramework>();
        }

        GameObject logSystemObject = GameObject.Find("@TsLogSystem");
        if (logSystemObject != null)
        {
            Object.Destroy(logSystemObject);
        }

        // The UI root and the UI event object are kept across scene loads. The UI root is kept
        // only if it was found.
        GameObject uiRootObject = GameObject.Find(UI_ROOT_NAME);
        if (uiRootObject != null)
        {
            Object.DontDestroyOnLoad(uiRootObject);
        }

        GameObject uiEventObject = GameObject.Find(UIEVENT_NAME);
        Object.DontDestroyOnLoad(uiEventObject);

        // The keyboard and PlayRock objects are created new on each Start, given their manager
        // component, and kept across scene loads.
        GameObject keyboardObject = new GameObject(CustomKeyboardManager._keyboardObjectName);
        if (keyboardObject != null)
        {
            keyboardObject.AddComponent<CustomKeyboardManager>();
            Object.DontDestroyOnLoad(keyboardObject);
        }

        GameObject playRockObject = new GameObject(PlayRockManager._playRockObjectName);
        if (playRockObject != null)
        {
            playRockObject.AddComponent<PlayRockManager>();
            Object.DontDestroyOnLoad(playRockObject);
        }

        // SDKs and the facade are initialized before the LoginStage move is reserved and before
        // HeadUpManager.Init runs.
        SDKInit();
        FacadeHandler.Init();
        StageSystem.ReserveMoveStage(new LoginStage());
        NrTSingleton<HeadUpManager>.Instance.Init();
    }

    void Update()
    {
    }

    /// <summary>
    /// Reads the load paths and flags from PlayerPrefs. A missing key falls back to the default
    /// given in the call.
    /// </summary>
    public void SetStartupOptionFromLocal()
    {
        LOAD_LOCAL_PATH = PlayerPrefs.GetString(key_LocalPath, "D:\\Project\\Project_TT\\TT_Data\\dev");
        LOAD_SD_PATH = PlayerPrefs.GetString(key_SDPath, "D:\\Project\\Project_TT\\SD_Data\\Dev_SD");

        string autoLogin = PlayerPrefs.GetString(key_AutoLogin, "False");
        string useSDPath = PlayerPrefs.GetString(key_UseSDPath, "False");

        // Only the exact strings "True" and "False" change a flag; any other stored value leaves
        // the flag as it was.
        if (autoLogin.Equals("True"))
        {
            AutoLogin = true;
        }
        else if (autoLogin.Equals("False"))
        {
            AutoLogin = false;
        }

        if (useSDPath.Equals("True"))
        {
            UseSDPath = true;
        }
        else if (useSDPath.Equals("False"))
        {
            UseSDPath = false;
        }
    }

    public static Startup GetStartup()
    {
        GameObject startupObject = GameObject.Find("@Startup");
        if (null == startupObject)
        {
            NDebug.Log("mianObj is null.");
            return null;
        }

        Startup startup = startupObject.GetComponent<Startup>();
        if (null == startup)
        {
            NDebug.Log("main framework is null.");
            return null;
        }

        return startup;
    }

    private void SDKInit()
    {
        // The isKoa build setting chooses between two separate SDK sets: the first set has seven
        // Init calls and the second has one KOA manager.
        BS_PlayerSettings playerSettings = NBuildSettings.Instance.GetApplier<BS_PlayerSettings>();
        if (!playerSettings.isKoa)
        {
            Debug.Log("TT SDK Init");
            NrTSingleton<FacebookSDKManager>.Instance.Init();
            TnkAd.Plugin.Instance.applicationStarted();
            NrTSingleton<AdPopCornManager>.Instance.Init();
            PlayRockManager.Instance.Init();
            NrTSingleton<GoogleAdManager>.Instance.Init();
            NrTSingleton<HoneyScreenManager>.Instance.Init();
            NrTSingleton<PartyTrackManager>.Instance.Init();
        }
        else
        {
            Debug.Log("KOA SDK Init");
            NrTSingleton<KOASDKManager>.Instance.Init();
        }
    }
}
