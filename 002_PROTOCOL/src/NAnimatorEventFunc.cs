/*
 * Gives animation events three named methods that do nothing.
 */
using UnityEngine;

public class NAnimatorEventFunc : MonoBehaviour 
{
	void Event_PVPMainUI_UnLock_Active()
	{
	}

	void Event_PVPMainUI_UnLock_Release()
	{
	}

	void Event_PVPMainUI_ClickEnd()
	{
	}
}
