using UnityEngine;

/// <summary>
/// The platform web view. The default OpenURL does nothing, so a platform without an override
/// opens no page.
/// </summary>
public abstract class NrWebView_Base : MonoBehaviour {

	protected NrWebView_Base() { }

	public virtual void OpenURL(string url, IWebViewListener listener, bool bShowCloseButton) { }

}
