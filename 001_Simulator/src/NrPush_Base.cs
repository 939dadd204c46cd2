/*
 * Default push backend whose three virtual methods do nothing, so a subclass that overrides none
 * of them stays silent.
 */
using UnityEngine;

public abstract class NrPush_Base : MonoBehaviour {
	protected NrPush_Base(){
	}

	public virtual void RegisterGCM(){

	}

	public virtual void SendLocalPush(int id, long time_ms, string message){

	}

	public virtual void CancelLocalPush(int id){
		
	}
}
