/*
 * Default video backend whose PlayMovieURL ignores its arguments and does nothing.
 */
using UnityEngine;

public abstract class NrVideoView_Base : MonoBehaviour {

	protected NrVideoView_Base() { }

	public virtual void PlayMovieURL(string url, bool ShowToast, float nVolume) { }
	
}
