using UnityEngine;
using System.Collections;

public class WWWBehaviour : MonoBehaviour 
{
    private static WWWBehaviour _launcherBehaviour = null;
    private string downloadString = string.Empty;
    private bool isError = true;

    public static void CreateInstance()
    {
        _owner = new GameObject("@WWWBehaviour");
        _launcherBehaviour = _owner.AddComponent<WWWBehaviour>();
    }

    private static GameObject _owner = null;
    public static GameObject Owner
    {
        get
        {
            return _owner;
        }
    }

    public static WWWBehaviour Instance
    {
        get
        {
            return _launcherBehaviour;
        }
    }

    public bool StringDownloader(string url, ref string _downloadString)
    {
        InitDownloader();
        // The download is run to its end here, so the result is read only once it has come in.
        IEnumerator download = DownloadingString(url);
        while (download.MoveNext())
        {
            // Each yielded value is the WWW request, polled until done so the code after the yield
            // reads a finished response.
            while (!((WWW)download.Current).isDone) { }
        }
        Debug.Log("StringDownloader");
        _downloadString = downloadString;
        return !isError;
    }

    private void InitDownloader()
    {
        downloadString = string.Empty;
        // Starting at true means a call reports failure unless the success branch runs.
        isError = true;
    }

    IEnumerator DownloadingString(string url)
    {
        using (WWW www = new WWW(url))
        {
            Debug.Log("Before WWW");
            yield return www;
            Debug.Log("After WWW");
            if (!string.IsNullOrEmpty(www.error))
            {
                // On failure the caller receives this error message in place of a body.
                downloadString = www.error;
                Debug.LogError("WWW Error : " + www.error);
                isError = true;
            }
            else
            {
                downloadString = www.text;
                isError = false;
            }
        }
    }
}
