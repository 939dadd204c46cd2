/// <summary>
/// Listener interface for web view events: web calls, alert confirmations, finishing a URL and
/// closing.
/// </summary>
public interface IWebViewListener
{
	void OnWebCall(string loadurl);

	void OnAlertViewConfirmed(string message);

	void OnFinish(string url);

	void OnClose();
}
