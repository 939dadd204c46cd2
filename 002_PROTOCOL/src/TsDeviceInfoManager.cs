using UnityEngine;

/// <summary>
/// What the device tells about itself: its unique id (the guest account's id) and whether another
/// app is installed and enabled. This build runs on no phone, so no other app is ever there.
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
		return false;
	}

	public bool IsAppEnabled( string packageName )
	{
		return false;
	}
}
