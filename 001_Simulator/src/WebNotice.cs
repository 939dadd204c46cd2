// 고객 공지사항 정보.
public class WebNotice : IWebViewListener
{
	/// <summary>
	/// Holds the address last handed to the web view; each opener overwrites it before opening.
	/// </summary>
	string OpenURL = string.Empty;

	public WebNotice()
	{
	}
	public void OnOpenTopView()
	{
		// The address is the build's WebURL with a fixed path appended. With no format arguments,
		// string.Format returns it unchanged, but a brace in WebURL would make it throw.
		OpenURL = string.Format(NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL + "/MobileNotice/top_view.aspx");

		// Passing this instance as the listener routes the web view's callbacks to the interface
		// methods below.
		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}
	public void OnOpenNoticeView()
	{
		OpenURL = string.Format(NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL + "/MobileNotice/default.aspx");
		
		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}

	public void OnOpenBattleGuideView()
	{
		OpenURL = string.Format(NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL + "/guide/TacticBattle.aspx");
		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}

	// 통합약관-이용약관 팝업
	public void OnOpenTerms1()
	{
		// The terms addresses are fixed and do not depend on build settings.
		OpenURL = string.Format("https://terms.publisher.example/etc/getTerms.nx?termID=1");

		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}
	// 통합약관-개인정보취급방침
	public void OnOpenTerms2()
	{
		OpenURL = string.Format("https://terms.publisher.example/etc/getTerms.nx?termID=2");

		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}
	public void OnOpenTerms2_1()
	{
		OpenURL = string.Format("http://game.studio.example/member/policy_transfer_view.aspx");

		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}
	public void OnOpenTerms3()
	{
		OpenURL = string.Format("https://terms.publisher.example/etc/getTerms.nx?termID=1");

		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}
	// 위치기반 약관
	public void OnOpenTerms4()
	{
		OpenURL = string.Format("https://terms.publisher.example/etc/getTerms.nx?termID=5");

		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}
	public void OnOpenTerms5()
	{
		OpenURL = string.Format("http://game.studio.example/OperatePolicy/OperatePolicy.html");

		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}
	// 연령동의 약관
	public void OnOpenTerms6()
	{
		OpenURL = string.Format("https://member.publisher.example/policy/stipulation.aspx?pagecode=3");

		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}

	public void OnOpenLoginBlock(int blockMode, string date)
	{
		// For example, blockMode 2 and date "D" give
		// "{WebURL}/mobile/sanctions.aspx?mode=2&UnblockDate=D". The date is inserted without URL
		// escaping, so it must already be valid in a query string.
		OpenURL = string.Format("{0}/mobile/sanctions.aspx?mode={1}&UnblockDate={2}", 
			NBuildSettings.Instance.GetApplier<BS_ProjectTT>().WebURL,
			blockMode,
			date);

		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}

	public void OnOpenURL(string url)
	{		
		// The caller's address is used as given, with no check for null or empty.
		OpenURL = url;

		NrTSingleton<NrWebViewManager>.Instance.getNrWebView().OpenURL(OpenURL, this, true);
	}

	//
	// ================ interface IWebViewListener ====================
	//
	public void OnWebCall(string WebCall)
	{
		// Web calls from the page are only logged here; nothing acts on them.
		NDebug.Log("---- WebCall = {0}", WebCall);
	}

	public void OnAlertViewConfirmed(string message)
	{
		NDebug.Log("---- messsage = {0}", message);
	}

	/// <summary>
	/// Finishing a page only logs its address and does not change OpenURL.
	/// </summary>
	public void OnFinish(string url)
	{
		NDebug.Log("---- url = {0}", url);
	}

	/// <summary>
	/// Closing needs no cleanup, since the class keeps no state beyond the last address.
	/// </summary>
	public void OnClose()
	{
	}
}
