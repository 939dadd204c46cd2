/*
 * Holds only empty MonoBehaviour and click-handler bodies, so none of its events does anything.
 */
using UnityEngine;
using ValtaNix;

public class UIEventBeaconRecord : MonoBehaviour {
	void Start () {
	}
	void Update () {
	}
	void OnClickSendRequest(GameObject sender)
	{
	}
	
	void OnClickClose(GameObject sender)
	{
	}
}
