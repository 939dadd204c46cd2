/*
 * Holds the push backend; Initialize always installs NrPush_Android and reports success, while
 * getNrPush returns null until then.
 */
using UnityEngine;

public class NrPushManager : NrTSingleton<NrPushManager> {
	NrPushManager(){
	}

	private NrPush_Base mNrPush_Base;

	public bool Initialize(){

		mNrPush_Base = new NrPush_Android();
		
		return true;
	}
	
	public NrPush_Base getNrPush() {
		return mNrPush_Base;
	}
}
