/*
 * Connects the NPatch launcher to this game's UI. PatchStart creates a new
 * "@NPatchLauncherBehaviour" object with this handler, stores it in the LauncherHandler statics
 * and starts the launcher core, recording whether it runs. Each frame Update dispatches on the
 * stage. During RUNNINGTASK it calls OnCheckStart repeatedly, which holds the task at RUNNING
 * until Wi-Fi is present or the user confirms the download-size prompt. STARTPRETASK fires
 * OnEndPrepack, and ENDALLTASK fires OnFinish and moves to ENDNPATCH. Progress is pushed to
 * LoginProgress whenever nowCount changes. On success OnFinish fills the bars and starts
 * MonoPatch's data load; on error it shows the failure on the first-loading or login form.
 */
using UnityEngine;
using NPatch;
using RPU;

public class NPatchLauncherBehaviour : NPatch.LauncherHandler
{
    /// <summary>
    /// _wifi_notify keeps the prompt from being shown more than once; _wifi_confirmed is set by the
    /// prompt's confirm callback.
    /// </summary>
    private bool _wifi_notify;
    private bool _wifi_confirmed;
    /// <summary>
    /// Guards the patch progress bar so it starts once, even though OnCheckStart runs every frame
    /// during RUNNINGTASK.
    /// </summary>
    private bool bStartProgressBar;

    public void OnCheckStart()
    {
        UnityEngine.Debug.Log("OnCheckStart");

        if (false == bStartProgressBar)
        {
            LoginProgress.Instance.StartProgressBar(LoginProgress.ProgressBarKind.PK_PATCH, 1, LoginProgress.ProgressBar_Mode.PM_INPUT, true);
            bStartProgressBar = true;
        }

        // In the editor the Wi-Fi check is skipped and the task completes at once.
        if (TsPlatform.IsEditor)
        {
            taskResult = NPatch.Launcher.Task.TaskResult.COMPLETE;
            return;
        }

        // On Wi-Fi, open message boxes are closed, including the prompt if an earlier frame showed
        // it, and the task completes.
        if (NrTSingleton<NrUtilManager>.Instance.getNrUtil().IsWifiConnect())
        {
            NrTSingleton<MessageBox>.Instance.CloseAllMessageBox();

            taskResult = NPatch.Launcher.Task.TaskResult.COMPLETE;
            return;
        }
        else
        {
            if (false == _wifi_notify)
            {
                string strTitle = ValtaNix.NTextManager.Instance.GetText("Systemlogin", "25");
                string strText = ValtaNix.NTextManager.Instance.GetText("Systemlogin", "26");

                string strResult = string.Empty;

                // Bytes to megabytes with two decimals; 52428800 bytes becomes "50.00".
                float fSZ = (Launcher.Instance._status.totalDownloadSize / 1024f / 1024f);
                string strh_users = string.Format("{0:F2}", fSZ);

                // Puts the size into the text's "param" placeholder.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strResult, strText, "param", strh_users);


                MessageBox.Type type = MessageBox.Type.MESSAGEBOX_TYPE2;
                NrTSingleton<MessageBox>.Instance.SetMessage(type, on_wifi_confirm, null, strTitle, strResult, null, TsLoadRequest.LoadType.Resources);

                NrTSingleton<MessageBox>.Instance.ActiveCloseButton(type, false);

                _wifi_notify = true;
            }

            // Until confirmation the result stays RUNNING, so Update calls this again next frame.
            // The first call after on_wifi_confirm returns COMPLETE.
            taskResult = _wifi_confirmed == true ? NPatch.Launcher.Task.TaskResult.COMPLETE : NPatch.Launcher.Task.TaskResult.RUNNING;
        }
    }

    void on_wifi_confirm(string userdata)
    {
        _wifi_confirmed = true;
    }

    public override void OnProcessAtMainThread(NPatch.Status status)
    {
        if (NPatch.Launcher.Instance._status.taskType == NPatch.TASKTYPE.DOWNLOAD)
        {
            // Shows processed and total download in MB; 10485760 of 52428800 bytes reads "10.00 MB
            // / 50.00 MB".
            string str_percent = string.Format("{0:F2} MB / {1:F2} MB", (NPatch.Launcher.Instance._status.totalDownloadProcessedSize / 1024f) / 1024f, (NPatch.Launcher.Instance._status.totalDownloadSize / 1024f) / 1024f);
            LoginProgress.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_PATCH, 0, (NPatch.Launcher.Instance._status.totalDownloadProcessedSize / 1024f) / 1024f, (NPatch.Launcher.Instance._status.totalDownloadSize / 1024f) / 1024f, str_percent);
            LoginProgress.Instance.SetSubProgressBar(0);
        }
        else if (NPatch.Launcher.Instance._status.taskType == NPatch.TASKTYPE.INSTALL)
        {
            // Both sizes get the same scaling, so this equals the raw byte ratio; 3 MB of 12 MB
            // gives 0.25. A zero pack size gives NaN or infinity from float division.
            float fSubProgressBar = ((NPatch.Launcher.Instance._status.packInstallProcessedSize / 1024f) / 1024f) / ((NPatch.Launcher.Instance._status.packInstallSize / 1024f) / 1024f);
            LoginProgress.Instance.SetSubProgressBar(fSubProgressBar);

        }
    }

    public override void OnStartDownloadPack(string fileName, int order)
    {
        UnityEngine.Debug.Log("OnStartDownloadPack(다운로드 스타트) : " + fileName + " order : " + order);
    }

    public override void OnStartInstallPack(string fileName, int order)
    {
        UnityEngine.Debug.Log("OnStartInstallPack(설치 스타트) : " + fileName + " order : " + order);
    }

    public override void OnEndPrepack()
    {
        UnityEngine.Debug.Log("프리팩 데이터 파일 다운 완료");
        // After the prepack, the total download size is passed to LoginStageGameHelp.
        NrTSingleton<LoginStageGameHelp>.Instance.SetDataSetting(NPatch.Launcher.Instance._status.totalDownloadSize);
    }

    public override void OnFinish(NPatch.ERRORLEVEL errorLevel, string errorString)
    {
        // While GameHelperLoop is set, this returns before Release and before any result handling.
        if (GlobalFunc.GameHelperLoop)
        {
            return;
        }

        NrTSingleton<LoginStageGameHelp>.Instance.Release();

        // 패치 완료된 부분 후처리 구간

        UnityEngine.Debug.Log("OnFinish - " + errorLevel);

        // The enum is compared against 0, so any level above zero counts as failure.
        if (errorLevel > 0)
        {
            bool bFirstOnLoading = NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading();
            
            // GetFirstLoading picks the form. A hidden form is reopened and then shows the error
            // string.
            if (bFirstOnLoading == true )
            {
                LoadingNew_FirstDlg dlg = UIFormManager.Instance.GetUIForm<LoadingNew_FirstDlg>("Loadingnew_First2", "UI Root (2D)", TsLoadRequest.LoadType.None);

                if (false == dlg.Visible)
                {
                    dlg.Open();
                }
                dlg.Set_Status_Text(string.Format("패치가 실패했습니다. - {0}", errorString), true);
            }
            else
            {
                LoginDlg dlg = UIFormManager.Instance.GetUIForm<LoginDlg>("LoginPanel_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);

                if (false == dlg.Visible)
                {
                    dlg.Open();
                }
                dlg.Set_Status_Text(string.Format("패치가 실패했습니다. - {0}", errorString), true);
            }
        }
        else
        {
            // Both figures are the total, so the label reads full, e.g. "50.00 MB / 50.00 MB", and
            // the bar is set to 1 of 1.
            string str_percent = string.Format("{0:F2} MB / {1:F2} MB", (NPatch.Launcher.Instance._status.totalDownloadSize / 1024f) / 1024f, (NPatch.Launcher.Instance._status.totalDownloadSize / 1024f) / 1024f);

            LoginProgress.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_PATCH, 0, 1.0f, 1.0f, str_percent);

            LoginProgress.Instance.SetSubProgressBar(1.0f);

            // Depends on MonoPatch.instance having been set in Awake.
            MonoPatch.instance.ProcessNDTTxtLoad();
        }
    }

    /// <summary>
    /// This overload passes notiOnlyDownloadSize as false; both shorter overloads pass an empty
    /// apkVersion.
    /// </summary>
    public static void PatchStart(string local_root, string url_root, string title, bool _isCallPrepackEndFuncOnlyFirstPatch)
    {
        PatchStart(local_root, url_root, title, false, _isCallPrepackEndFuncOnlyFirstPatch, string.Empty);
    }

    public static void PatchStart(string local_root, string url_root, string title, bool notiOnlyDownloadSize, bool _isCallPrepackEndFuncOnlyFirstPatch)
    {
        PatchStart(local_root, url_root, title, notiOnlyDownloadSize, _isCallPrepackEndFuncOnlyFirstPatch, string.Empty);
    }

    public static void PatchStart(string local_root, string url_root, string title, bool notiOnlyDownloadSize, bool _isCallPrepackEndFuncOnlyFirstPatch, string apkVersion)
    {

        // Every call makes a new owner object and overwrites the static handler reference.
        CreateInstance();
        WWWBehaviour.CreateInstance();

        // The flags are reset, and isRunning then takes the core's PatchStart result.
        NPatch.LauncherHandler._launcherBehaviour.isRunning = false;
        NPatch.LauncherHandler._launcherBehaviour.isFinish = false;
        NPatch.LauncherHandler._launcherBehaviour.isRunning = NPatch.LauncherHandler._launcherBehaviour.LanucherCore.PatchStart(local_root, url_root, NPatch.LauncherHandler._launcherBehaviour, title, notiOnlyDownloadSize, _isCallPrepackEndFuncOnlyFirstPatch, false, apkVersion);
        
    }

    private static void CreateInstance()
    {
        NDebug.Log("NPatchLauncherBehaviour");


        NPatch.LauncherHandler._owner = new GameObject("@NPatchLauncherBehaviour");
        NPatch.LauncherHandler._launcherBehaviour = NPatch.LauncherHandler._owner.AddComponent<NPatchLauncherBehaviour>();
        NPatch.LauncherHandler._owner.SetActive(true);
    }

    public void Update()
    {
        switch (stage)
        {
            case NPATCHSTAGE.RUNNINGTASK:
                {
                    OnCheckStart();

                }
                break;
            case NPATCHSTAGE.CHECKTASK:
                {
                }
                break;
            case NPATCHSTAGE.STARTPRETASK:
                {
                    OnEndPrepack();
                    // Moves off STARTPRETASK so OnEndPrepack runs once.
                    stage = NPATCHSTAGE.CHECKTASK;
                }
                break;
            case NPATCHSTAGE.ENDALLTASK:
                {
                    // ENDALLTASK is handled once, then the stage moves to ENDNPATCH on both the core
                    // and this handler.
                    isFinish = true;
                    OnFinish(errorLevel, errorString);
                    LanucherCore.Stage = NPATCHSTAGE.ENDNPATCH;
                    stage = NPATCHSTAGE.ENDNPATCH;
                }
                break;
        }

        // Progress is pushed only when the count has changed since the last frame.
        if (nowCount != preCount)
        {
            OnProcessAtMainThread(status);
            preCount = nowCount;
        }
    }

    void OnApplicationQuit()
    {
        // On quit, the launcher worker thread is aborted and the notifier is told "cancel".
        NPatch.LauncherHandler._launcherBehaviour.LanucherCore.thread.Abort();
        NPatch.Launcher._npatchNoti.Call("cancel");
    }
}
