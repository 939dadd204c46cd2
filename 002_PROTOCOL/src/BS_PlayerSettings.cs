/// <summary>
/// The player build's identity, a section of NBuildSettings. bundleVersion is the client version
/// number sent at login; isKoa picks the KOA SDK in place of the ad and social SDKs.
/// </summary>
public class BS_PlayerSettings
{
	public string bundleVersion = "0";
	public string productName = string.Empty;
	public string bundleIdentifier = string.Empty;
	public bool isKoa = false;
}
