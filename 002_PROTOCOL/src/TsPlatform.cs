using UnityEngine;

/// <summary>
/// The platform the client runs on, from Application.platform. GetPlatformPostfix names the
/// platform's asset bundles ("_ios" on iOS, "_and" elsewhere, as the bundles are built for Android).
/// </summary>
public static class TsPlatform
{
	public static bool IsEditor
	{
		get { return Application.isEditor; }
	}

	public static bool IsAndroid
	{
		get { return Application.platform == RuntimePlatform.Android; }
	}

	public static bool IsIOS
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	public static bool IsIPhone
	{
		get { return IsIOS && !IsIPad(); }
	}

	public static bool IsIPad()
	{
		return IsIOS && SystemInfo.deviceModel.StartsWith( "iPad" );
	}

	public static bool IsMobile
	{
		get { return IsAndroid || IsIOS; }
	}

	public static bool IsWeb
	{
		get { return Application.isWebPlayer; }
	}

	public static string GetPlatformPostfix()
	{
		if ( IsIOS )
		{
			return "_ios";
		}
		return "_and";
	}
}
