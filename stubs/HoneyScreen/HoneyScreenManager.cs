// Stand-in for the HoneyScreen SDK wrapper HoneyScreenManager: the ad service is not available here, so
// starting it does nothing.
public class HoneyScreenManager
{
	public void Init()
	{
	}
}
