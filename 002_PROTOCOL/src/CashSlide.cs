/*
 * Waits three seconds after the component wakes, then uses Unity's Android Java bridge to get the
 * current activity from UnityPlayer. It constructs the Java class named in _cashSlideClassName
 * with that activity and _cpiAppID, then calls appFirstLaunched on it. If a lookup or the
 * construction yields null, it logs an error and stops.
 */
using UnityEngine;
using System.Collections;

public class CashSlide : MonoBehaviour
{
    private string _cashSlideClassName = string.Empty;
    private string _cpiAppID = string.Empty;

    private void Awake()
    {
        // Both fields are set before the coroutine starts, so AppLaunched always reads them
        // already filled.
        _cashSlideClassName = "kr.co.cashslide.Cashslide";
        _cpiAppID = "YOUR_CASHSLIDE_APP_ID";

        StartCoroutine(DelayAndCallAppLaunched());
    }

    private IEnumerator DelayAndCallAppLaunched()
    {
        yield return new WaitForSeconds(3.0f);

        AppLaunched();
    }

    private void AppLaunched()
    {
        Debug.Log("CashSlide AppLaunch");
        // AndroidJavaClass binds to a Java class, so this path only works in an Android player.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (unityPlayer == null)
        {
            Debug.LogError("Error, CashSlideManager.cs, AppFirstLaunched(), unityPlayer is Null");
            return;
        }

        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        if (currentActivity == null)
        {
            Debug.LogError("Error, CashSlideManager.cs, AppFirstLaunched(), currentActivity is Null");
            return;
        }

        AndroidJavaObject cashSlide = new AndroidJavaObject(_cashSlideClassName, currentActivity, _cpiAppID);
        if (cashSlide == null)
        {
            Debug.LogError("Error, CashSlideManager.cs, AppFirstLaunched(), cashSlide is Null");
            return;
        }

        cashSlide.Call("appFirstLaunched");
    }
}
