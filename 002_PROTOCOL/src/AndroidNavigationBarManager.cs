/// <summary>
/// Hides the Android navigation bar at launch. The bar belongs to the device, which this build has
/// not: a plain stand-in that does nothing.
/// </summary>
public class AndroidNavigationBarManager : NrTSingleton<AndroidNavigationBarManager>
{
	private AndroidNavigationBarManager()
	{
	}

	public void DisableNavUI()
	{
	}
}
