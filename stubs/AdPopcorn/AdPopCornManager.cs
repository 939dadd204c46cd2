// Stand-in for the AdPopcorn SDK wrapper AdPopCornManager: the ad service is not available here, so
// starting it does nothing.
public class AdPopCornManager
{
	public void Init()
	{
	}
}
