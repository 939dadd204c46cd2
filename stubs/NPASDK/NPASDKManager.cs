// Stand-in for the NPA platform SDK wrapper NPASDKManager: the platform is not available here,
// so sign-in and the plate do nothing and it is not the KOA build.
public class NPASDKManager
{
	public void Auth()
	{
	}

	public void LogOut()
	{
	}

	public bool IsKOA()
	{
		return false;
	}

	public void ShowPlate()
	{
	}
}
