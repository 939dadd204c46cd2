// Stand-in for the Android navigation-bar plug-in wrapper AndroidNavigationBarManager: there is
// no Android navigation bar here, so hiding it does nothing.
public class AndroidNavigationBarManager
{
	public void DisableNavUI()
	{
	}
}
