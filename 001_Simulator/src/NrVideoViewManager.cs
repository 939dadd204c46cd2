/*
 * Holds the video backend; Initialize always installs NrVideoView_Android and returns true, while
 * getNrVideoView returns null until Initialize runs.
 */
using UnityEngine;

public class NrVideoViewManager : NrTSingleton<NrVideoViewManager> {

	NrVideoViewManager(){
	}

	private NrVideoView_Base mNrVideoView_Base;

	public bool Initialize(){
	
		mNrVideoView_Base = new NrVideoView_Android();
		
		return true;
	}
	
	public NrVideoView_Base getNrVideoView() {
		return mNrVideoView_Base;
	}
}
