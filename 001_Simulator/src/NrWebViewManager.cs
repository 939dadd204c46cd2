/*
 * Holds the web view backend; Initialize always installs NrWebView_Android and returns true,
 * getNrWebView returns null beforehand, and getName returns a fixed identifier.
 */
using UnityEngine;

public class NrWebViewManager : NrTSingleton<NrWebViewManager>
{
	NrWebViewManager(){
	}
	
	private NrWebView_Base mNrWebview_Base;

	public bool Initialize(){

		mNrWebview_Base = new NrWebView_Android();
		
		return true;
	}
	
	public NrWebView_Base getNrWebView() {
		return mNrWebview_Base;
	}

	public string getName(){

		return "NrWebViewManager";
	}


}
