/*
 * Reports ad conversion events through an Android Java reporter class. Awake fills a small
 * per-event table of label, value and repeatable flag, then starts a coroutine that reports the
 * launch event 3 seconds later. CreateCharacter and Purchase report their own entries when called.
 * Each report gets the current Unity activity, builds the reporter with that activity, the
 * conversion ID and the event's table entry, and calls its report method.
 */
using UnityEngine;
using System.Collections;


public class GoogleAd : MonoBehaviour {

    /// <summary>
    /// The enum indexes the three parallel arrays below, and END sets their length.
    /// </summary>
    private enum CALLTYPE
    {
        FIRSTINIT = 0,
        CREATECHAR,
        PURCHASE,
        END
    };

    /// <summary>
    /// Parallel arrays: index i of each array describes the same event.
    /// </summary>
    private string[]                _label;
    private string[]                _value;
    private bool[]                 _isRepeatable;

    private string                  _className = "";
    private string                  _conversionId = "";

    void Awake()
    {
        _label = new string[(int)CALLTYPE.END];
        _value = new string[(int)CALLTYPE.END];
        _isRepeatable = new bool[(int)CALLTYPE.END];

        _className = "com.google.ads.conversiontracking.AdWordsConversionReporter";
        _conversionId = "YOUR_CONVERSION_ID";

        _label[(int)CALLTYPE.FIRSTINIT]         = "YOUR_FIRSTINIT_LABEL";
        _value[(int)CALLTYPE.FIRSTINIT]         = "0.00";
        _isRepeatable[(int)CALLTYPE.FIRSTINIT]  = false;

        _label[(int)CALLTYPE.CREATECHAR]        = "YOUR_CREATECHAR_LABEL";
        _value[(int)CALLTYPE.CREATECHAR]        = "0.00";
        _isRepeatable[(int)CALLTYPE.CREATECHAR] = true;

        _label[(int)CALLTYPE.PURCHASE]          = "YOUR_PURCHASE_LABEL";
        _value[(int)CALLTYPE.PURCHASE]          = "1.00";
        _isRepeatable[(int)CALLTYPE.PURCHASE]   = true;

        // The launch report is sent 3 seconds after Awake rather than immediately.
        StartCoroutine(DelayAndCallAppLaunched());
    }

    IEnumerator DelayAndCallAppLaunched()
    {
        yield return new WaitForSeconds(3);
        AppLaunched();
    }

    /// <summary>
    /// Any missing step (the UnityPlayer class, its currentActivity or the reporter object) logs an
    /// error and returns before report is called.
    /// </summary>
    private void ReportWithConversionID(string label, string value, bool isRepeatable)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if(unityPlayer == null)
        {
            Debug.LogError("Error, GoogleAdManager.cs, AppFirstLaunched(), unityPlayer is Null");
            return;
        }

        AndroidJavaObject currentActivity =  unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        if(currentActivity == null)
        {
            Debug.LogError("Error, GoogleAdManager.cs, AppFirstLaunched(), currentActivity is Null");
            return;
        }
        
        // The arguments go positionally to the Java constructor, so their order must match its
        // signature; value is passed as a string.
        AndroidJavaObject googleAd = new AndroidJavaObject(_className, currentActivity, _conversionId, label, value, isRepeatable);
		if(googleAd == null)
        {
            Debug.LogError("Error, GoogleAdManager.cs, AppFirstLaunched(), GoogleAd is Null");
			return;
        }
		
		googleAd.Call("report");
    }

    void AppLaunched()
    {
        Debug.Log("GoogleAd AppLaunch");
        ReportWithConversionID(_label[(int)CALLTYPE.FIRSTINIT], _value[(int)CALLTYPE.FIRSTINIT], _isRepeatable[(int)CALLTYPE.FIRSTINIT]);
    }

    public void CreateCharacter()
    {
        Debug.Log("GoogleAd CreateCharacter");
        ReportWithConversionID(_label[(int)CALLTYPE.CREATECHAR], _value[(int)CALLTYPE.CREATECHAR], _isRepeatable[(int)CALLTYPE.CREATECHAR]);
    }

    public void Purchase()
    {
        Debug.Log("GoogleAd Purchase");
        ReportWithConversionID(_label[(int)CALLTYPE.PURCHASE], _value[(int)CALLTYPE.PURCHASE], _isRepeatable[(int)CALLTYPE.PURCHASE]);
    }
}
