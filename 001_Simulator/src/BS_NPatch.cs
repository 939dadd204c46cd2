/// <summary>
/// Where the patch files and the server list are served from ("type://rootPath"), a section of
/// NBuildSettings.
/// </summary>
public class BS_NPatch
{
	public string type = string.Empty;
	public string rootPath = string.Empty;
}
