/// <summary>
/// The web addresses the client uses (SOAP, web pages, portraits, replay downloads), a section of
/// NBuildSettings.
/// </summary>
public class BS_ProjectTT
{
	public string SoapAddress = string.Empty;
	public string SoapAuthAddress = string.Empty;
	public string WebURL = string.Empty;
	public string PortraitURL = string.Empty;
	public string RePlayDownURL = string.Empty;
}
