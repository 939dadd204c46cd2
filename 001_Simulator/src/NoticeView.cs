/// <summary>
/// Opens one of two web pages in the shared web view, registering itself as listener; every
/// listener callback here is empty.
/// </summary>
public class NoticeView : IWebViewListener
{
	string	OpenURL = string.Empty;

	public NoticeView()
	{
	}

	public void OnOpenNaverCafe()
	{
		OpenURL = string.Format("http://cafe.naver.com/kinggwanggaeto", new object[0]);
		
		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}
	
	public void OnOpenNoticeView()
	{
		// With no format arguments, string.Format returns the text unchanged, so this is the
		// build's web URL plus a fixed path.
		OpenURL = string.Format(NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL + "/MobileNotice/default.aspx", new object[0]);
		
		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}

	public void OnWebCall(string WebCall)
	{
	}

	public void OnAlertViewConfirmed(string message)
	{
	}

	public void OnFinish(string url)
	{
	}
	
	public void OnClose()
	{		
		
	}


}
