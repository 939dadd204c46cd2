/// <summary>
/// Web view listener that logs each web call as an error and ignores its other callbacks.
/// </summary>
public class NrPushWebCall : IWebViewListener
{
	public NrPushWebCall()
	{
	}

	public void	OnOpen()
	{
	}


	public void OnWebCall(string WebCall)
	{
		NDebug.LogError("OnWebCall = " + WebCall);	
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
