/*
 * Runs a Unity coroutine that prepares and then drives the patch service. It waits until SetPath
 * supplies both a remote URL and a local root, sets the patch platform, and runs the mobile then
 * the final patch list downloader when each is set. It can also wait for Unity's cache, then fires
 * the optional callback and calls RPU.Service.Update once per frame. The downloaders and callback
 * are static and shared, so they must be set before the coroutine reaches them. Enabling the
 * component starts the coroutine and disabling it stops it.
 */
using NPatch;
using RPU;
using System;
using System.Collections;
using UnityEngine;

public class RPUMono : MonoBehaviour
{
    // Paths.
    string remoteURL_;
    string localRoot_;

    // Process after patch list complete.
    public delegate IEnumerator DownloadPatchListFile(string remoteURL, string localRoot);
    /// <summary>
    /// Invoked once after the downloads and any cache wait finish; when null, nothing extra runs.
    /// </summary>
    public static Action CustomProcessAfterPatchListComplete;
    static DownloadPatchListFile DownloadMobilePatchListFile;
    static DownloadPatchListFile DownloadFinalPatchListFile;

    // For singleton of RPUMono.
    static RPUMono instance_;

    #region Interface
    public static RPUMono Instance
    {
        get
        {
            // Reuses the cached component, else finds or adds one on ImmortalMono's game object,
            // so repeated calls share one instance.
            if (instance_ != null)                                                          return instance_;
            instance_ = ImmortalMono.gameObject.GetComponent<RPUMono>();
            if (instance_ == null)  instance_ = ImmortalMono.gameObject.AddComponent<RPUMono>();
            return instance_;
        }
    }

    public static void SetPatchSystemFileDownloader(DownloadPatchListFile mobile, DownloadPatchListFile final)
    {
        DownloadMobilePatchListFile = mobile;
        DownloadFinalPatchListFile = final;
        
        // Version control is on exactly when a final downloader is given; passing only a mobile
        // one leaves it off.
        RPU.Service.SetVersionControl(null != final);
        Debug.Log("RPU: SetPatchSystemFileDownloader");
    }
    #endregion
    #region Process
    public void SetPath(string remoteURL, string localRoot)
    {
        remoteURL_ = remoteURL;
        localRoot_ = localRoot;
    }

    IEnumerator PatchlistDownloadProcess()
    {
        bool waitToRun = false;
        NDebug.Log("RPU: Mono wait to initialize url & local root path.");
        // The check runs after each frame yield, and empty strings count as unset, so SetPath("",
        // root) keeps it waiting.
        do
        {
            yield return 0;
            waitToRun = string.IsNullOrEmpty(remoteURL_) || string.IsNullOrEmpty(localRoot_);
        }
        while (waitToRun);

        #region Patch Platform Initialize:
        // If no branch matches, RunPlatform keeps whatever value it already had.
        if (TsPlatform.IsWeb)
            NPatch.Platform.RunPlatform = NPatch.Platform.Type.WEB;
        else if (TsPlatform.IsAndroid)
            NPatch.Platform.RunPlatform = NPatch.Platform.Type.AND;
        else if (TsPlatform.IsIPhone || TsPlatform.IsIPad())
            NPatch.Platform.RunPlatform = NPatch.Platform.Type.IOS;
        #endregion

        if (null != DownloadMobilePatchListFile)
        {
            NDebug.Log("RPU: Mono wait to download mobile patch list file.");
            yield return StartCoroutine(DownloadMobilePatchListFile(remoteURL_, localRoot_));
        }
        else NDebug.Log("RPU: Mono skip to download mobile patch list file.");
        if( null != DownloadFinalPatchListFile )
        {
            NDebug.Log( "RPU: Mono wait to download final patch list file." );
            yield return StartCoroutine( DownloadFinalPatchListFile( remoteURL_, localRoot_ ) );
        }
        else NDebug.Log( "RPU: Mono skip to download final patch list file.");

        // Wait to Unity Cache ready.
        if (RPU.Service.WaitUnityCacheReady)
        {
            NDebug.Log("RPU: Mono wait unity cache ready!");
            while (!UnityEngine.Caching.ready) yield return 0;
        }

        NDebug.Log("RPU: Mono Ok. Ready to download assetbundles.");
        if (null != CustomProcessAfterPatchListComplete) CustomProcessAfterPatchListComplete();

        // Process RPU service.
        for (;;)
        {
            RPU.Service.Update();
            yield return 0;
        }
    }

    void OnEnable()
    {
        // Started by name so that StopCoroutine with the same string in OnDisable can stop it.
        StartCoroutine( "PatchlistDownloadProcess" );
    }

    void OnDisable()
    {
        StopCoroutine("PatchlistDownloadProcess");
    }
    #endregion
}
