/*
 * Opens web pages through a Java object that the constructor creates once from the manager class
 * name, passing it the URL and whether to show a close button.
 */
using UnityEngine;

public class NrWebView_Android : NrWebView_Base
{
	AndroidJavaObject _webviewObject = null;
	readonly string _webviewManagerClassName = "com.teldetec.androidwebview.WebViewManager";

	public NrWebView_Android()
	{
		_webviewObject = new AndroidJavaObject(_webviewManagerClassName);
	}

	public override void OpenURL(string url, IWebViewListener listener, bool bShowCloseButton)
	{
		if(_webviewObject == null )
		{
			Debug.Log("ERROR, NrWebView_Android.cs, OpenURL(), _webviewObject is Null");
			return;
		}

		_webviewObject.Call("OpenURL", url, bShowCloseButton);
	}
}
