// Stand-in for Prime31's Facebook plug-in for Android, FacebookAndroid: there is no Facebook
// here, so starting it does nothing.
public class FacebookAndroid
{
	public static void init(bool printDebugStatements)
	{
	}
}
