using UnityEngine;

/// <summary>
/// What the device tells about itself: its unique id (the guest account's id) and, from Android's
/// package manager, whether another app is installed and enabled. Without an activity (no phone)
/// no other app is there.
/// </summary>
public class TsDeviceInfoManager : NrTSingleton<TsDeviceInfoManager>
{
	private TsDeviceInfoManager()
	{
	}

	public string GetDeviceUUID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public bool IsAppInstalled( string packageName )
	{
		AndroidJavaObject packageManager = GetPackageManager();
		return null != packageManager && null != packageManager.Call<AndroidJavaObject>( "getLaunchIntentForPackage", packageName );
	}

	/// <summary>
	/// The package manager's enabled setting: 0 (as the app says) and 1 are enabled, the disabled
	/// states (2 to 4) are not.
	/// </summary>
	public bool IsAppEnabled( string packageName )
	{
		AndroidJavaObject packageManager = GetPackageManager();
		return IsAppInstalled( packageName ) && packageManager.Call<int>( "getApplicationEnabledSetting", packageName ) <= 1;
	}

	AndroidJavaObject GetPackageManager()
	{
		AndroidJavaObject activity = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ).GetStatic<AndroidJavaObject>( "currentActivity" );
		return null == activity ? null : activity.Call<AndroidJavaObject>( "getPackageManager" );
	}
}
