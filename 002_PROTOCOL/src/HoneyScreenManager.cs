/// <summary>
/// Starts the HoneyScreen SDK at launch (Startup.SDKInit). The SDK is not part of this build:
/// a plain stand-in that does nothing, so the start runs without it.
/// </summary>
public class HoneyScreenManager : NrTSingleton<HoneyScreenManager>
{
	private HoneyScreenManager()
	{
	}

	public void Init()
	{
	}
}
