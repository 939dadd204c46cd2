// Stand-in for the KOA SDK wrapper KOASDKManager: the platform service is not available here, so
// starting it does nothing.
public class KOASDKManager
{
	public void Init()
	{
	}
}
