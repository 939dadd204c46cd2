// Stand-in for the Google Mobile Ads SDK wrapper GoogleAdManager: the ad service is not available here, so
// starting it does nothing.
public class GoogleAdManager
{
	public void Init()
	{
	}
}
