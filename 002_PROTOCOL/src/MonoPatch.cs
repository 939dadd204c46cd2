/*
 * Runs the patch-then-load sequence at login. OnPatch makes sure a GameObject named "MonoPatch"
 * carries this component. Awake records the static instance and calls StartPatch, which checks
 * whether this is a first patch, prepares the matching first-loading or login form and starts the
 * launcher through NPatchLauncherBehaviour.PatchStart. When the launcher succeeds, it calls
 * ProcessNDTTxtLoad on that instance. That call runs a coroutine which waits for DataLoadLoop.Load
 * and then calls Patch_Complete, which sets patch_completed and reports success to
 * LoginStageWorker. Static helpers build asset bundle names and read text data files.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using NPatch;
using RPU;
using ValtaNix;

public class MonoPatch : MonoBehaviour
{
    public static bool b_UsePatch = true;

    static public bool patch_completed = false;
    static public bool preload_completed = false;
    /// <summary>
    /// Set in Awake; NPatchLauncherBehaviour.OnFinish reaches this object through it to start the
    /// data load.
    /// </summary>
    static public MonoPatch instance = null;

    short _i16UserSSNID;

    /// <summary>
    /// When set, the data-load coroutine skips loading and goes straight to Patch_Complete.
    /// </summary>
    public static bool IS_RECONNECT;

    float _progress;
    bool isDownloadWeb = true;

    NPatch.LauncherHandler _handler;

    void Awake()
    {
        // Assigned before StartPatch so the launcher's later success path can find this component.
        instance = this;

        // 시작..
        StartPatch();
    }

    void StartPatch()
    {
        string _httpPath = DEFINE.PatchDefine.GetRemoteRoot();
        string _localPath = DEFINE.PatchDefine.GetLocalRoot();

        NDebug.Log(" NPatch.Util.IsFirstPatch");
        // This flag chooses between the first-loading form and the login form, both in InitPatchUI
        // and below.
        bool isFirst = NPatch.Util.IsFirstPatch(_localPath, _httpPath);

        InitPatchUI(isFirst);

        NDebug.Log("MonoPatch _httpPath : {0}", _httpPath);
        NDebug.Log("MonoPatch _localPath : {0}", _localPath);

        bool bTimeOut = true;

        // Goes through the five-argument overload with both flags true, which adds an empty
        // apkVersion.
        NPatchLauncherBehaviour.PatchStart(_localPath, _httpPath, NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().productName, true, true);


        // On a first patch the first-loading form gets the main progress bar and status text;
        // otherwise the login form does.
        if(isFirst)
        {
            LoadingNew_FirstDlg dlg = UIFormManager.Instance.OpenUIForm<LoadingNew_FirstDlg>("Loadingnew_First2", TsLoadRequest.LoadType.Resources, "UI Root (2D)");
            dlg.SetConditionActive(LoadingNew_FirstDlg.ProgressBarType.PT_MAIN, true);
            dlg.Set_Status_Text("패치 정보를 받아오고 있습니다.");
        }
        else
        {
            LoginDlg dlg = UIFormManager.Instance.OpenUIForm<LoginDlg>("LoginPanel_New2", TsLoadRequest.LoadType.None, "UI Root (2D)");
            dlg.SetConditionActive(LoginDlg.ProgressBarType.PT_MAIN, true);
            dlg.Set_Status_Text("패치 정보를 받아오고 있습니다.");
        }

        if (false == bTimeOut)
        {
            NDebug.Log("MonoPatch Eror!!! : {0}", _httpPath);
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, "MonoPatch Error", "Time Out" ,null, TsLoadRequest.LoadType.Resources);            
        }
    }

    void InitPatchUI(bool a_bIsFirstPatch)
    {
        // The login form is fetched and flagged as server-connected in both cases, before a first
        // patch closes it.
        LoginDlg dlg = UIFormManager.Instance.GetUIForm<LoginDlg>("LoginPanel_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.Set_IsServerConnect(true);

        if ( a_bIsFirstPatch )
        {
            // On a first patch, the loading texts and first-load table are read before the
            // first-loading form opens. The form is then handed to LoginStageGameHelp and
            // LoginStageWorker.
            dlg.Close();

            TableTextLoader.Load_LoadingFirstText();

            NrTSingleton<TableFirstLoadInfo>.Instance.LoadTXT("ndt/text/firstloading");

            LoadingNew_FirstDlg dlg2 = UIFormManager.Instance.OpenUIForm<LoadingNew_FirstDlg>("Loadingnew_First2", TsLoadRequest.LoadType.Resources, "UI Root (2D)");

            NrTSingleton<LoginStageGameHelp>.Instance.SetLoadingNewFirtDlg(dlg2);

            NrTSingleton<LoginStageWorker>.Instance.SetFirstLoadingDlg();
        }
    }

    public IEnumerator ProcessNDTTxtLoadASync()
    {
    	NDebug.Log("ProcessNDTTxtLoad");

    	// A reconnect skips all data loading and reports completion at once.
    	if(IS_RECONNECT){
            Patch_Complete();
            yield break;
        }
   
		// NDT Load 
        float fNDTMaxCnt = 56.0f;
        float fNDTLoadCnt = 0;

        LoginProgress.Instance.StartProgressBar(LoginProgress.ProgressBarKind.PK_GAMEDATA, 7, LoginProgress.ProgressBar_Mode.PM_INPUT);

        bool useFileNameMD5 = true;

        // Elapsed real time around DataLoadLoop.Load is logged with three decimals; a start of
        // 12.5 and an end of 15.25 logs 2.750.
        float fTime = Time.realtimeSinceStartup;
		
        // Yielding on the nested coroutine waits for it to finish before Patch_Complete runs.
        yield return StartCoroutine(DataLoadLoop.Load());

        fTime = (Time.realtimeSinceStartup - fTime);
        NDebug.Log(string.Format("NDT 로드 완료 = {0:F3}", fTime));

        Patch_Complete();
    }

    /// <summary>
    /// Adds one to the caller's counter and passes the new count and the maximum to the game-data
    /// bar, so 13 becomes 14 out of 56.
    /// </summary>
    void NDTLoadIncrease(ref float fLoadCnt, float fMax)
    {
        fLoadCnt += 1.0f;
        LoginProgress.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_GAMEDATA, 0, fLoadCnt, fMax, string.Empty);
    }

    /// <summary>
    /// Lets callers without a coroutine context, such as the launcher's OnFinish, start the load on
    /// this MonoBehaviour.
    /// </summary>
    public void ProcessNDTTxtLoad()
    {
        StartCoroutine(ProcessNDTTxtLoadASync());
    }

    /// <summary>
    /// Queues every patch-list entry for the current platform between BeginProgress and
    /// EndProgress. Android takes only AND entries, iOS takes only IOS entries, and other platforms
    /// take every entry.
    /// </summary>
    private void RequestPredownloadFiles()
    {
        RPU.Service.BeginProgress();

        foreach (string key in FinalPatchList.Instance.FilesList.Keys)
        {
            if (TsPlatform.IsAndroid && FinalPatchList.Instance.FilesList[key].ePlatform != Platform.Type.AND)
            {
                continue;
            }
            else if (TsPlatform.IsIOS && FinalPatchList.Instance.FilesList[key].ePlatform != Platform.Type.IOS)
            {
                continue;
            }

            RPU.Service.LoadAsyncManagedMode(key, null, RPU.AssetCacheGroup.PATCH);
        }

        RPU.Service.EndProgress();
    }

    static public void OnPatch(short _UserSSNID)
    {
        // A name lookup reuses an existing object. The component is added only when absent, so the
        // user ID is stored only on first attach. Awake, and with it StartPatch, runs inside
        // AddComponent, before the ID is assigned.
        GameObject patchobj = GameObject.Find("MonoPatch");

        if (patchobj == null)
        {
            patchobj = new GameObject("MonoPatch");
        }

        if (null == patchobj.transform.GetComponent<MonoPatch>())
        {
            MonoPatch inst = patchobj.AddComponent<MonoPatch>();
            inst._i16UserSSNID = _UserSSNID;
        }
    }

    void Update()
    {
    }

    void OnGUI()
    {
    }

    IEnumerator NDTAssetLoad(string _str, WWWDownloadCallback _callback)
    {
        // Builds the bundle name through NDTFC, then polls each frame until the async load reports
        // done.
        string url = NDTFC("/ndt/" + _str);

        AsyncWait Await = Service.LoadAsyncFromFile(url, _callback, AssetCacheGroup.PATCH);

        while (false == Await.isDone)
        {
            yield return null;
        }

        Debug.LogError(_str);
    }

    #region GameData
    

    public void Patch_Complete()
    {
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("PatchWaiting", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);

        patch_completed = true;
    }
    #endregion

    /// <summary>
    /// Appends the platform postfix and ".assetbundle"; "/ndt/item" with postfix P gives
    /// "/ndt/itemP.assetbundle".
    /// </summary>
    static public string NDTFC(string NDTFullName)
    {
        string c_FullName = string.Empty;
        string s_Platform = TsPlatform.GetPlatformPostfix();

        c_FullName = string.Format("{0}{1}{2}", NDTFullName, s_Platform, ".assetbundle");
        Debug.Log(c_FullName);
        return c_FullName;
    }

    /// <summary>
    /// Returns an empty string when no Startup exists. Otherwise it reads NdtFilePath + filepath +
    /// ".txt" in full, and nothing here catches a missing file. FileShare.ReadWrite lets the read
    /// proceed while others hold the file open for writing. The StreamReader uses a byte-order mark
    /// if one is present and falls back to Encoding.Default.
    /// </summary>
    static public string GetStrToTxt(string NdtFilePath, string filepath)
    {
		
		Startup startup = Startup.GetStartup();
		if(null == startup)
		{
			Debug.LogWarning(string.Format("DevComment2014/1/3/MonoPatch/Helper_TxtToGameData/ _startup == null"));
			return string.Empty;
		}
		
        string m_sDataFilePath = string.Format("{0}{1}{2}", NdtFilePath, filepath, ".txt");


        string strReturn = string.Empty;
		
		using (FileStream fs = new FileStream(m_sDataFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		{
			using (StreamReader sr = new StreamReader(fs, Encoding.Default, true))
			{
				strReturn = sr.ReadToEnd();
				sr.Close();
			}
			
		}
        return strReturn;
    }


    /// <summary>
    /// Forces MD5 naming on the reader, appends ".txt", resolves the path through TsLoader with
    /// that flag and returns whether the reader's Load succeeded.
    /// </summary>
    static public bool Helper_TxtToGameData(string filepath, ref NDataReader _ndr)
    {
        bool bLoad = false;


        _ndr.UseMD5 = true;


        string c_Path = string.Format("{0}{1}", filepath, ".txt");

        string c_FullPath = TsLoader.GetDataFilePath(c_Path, _ndr.UseMD5);

        if (_ndr.Load(c_FullPath))
        {
            bLoad = true;
        }

        return bLoad;
    }
}
