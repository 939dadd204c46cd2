/*
 * Android gesture source that, on Start, builds the Java gesture-info object from its class name
 * and keeps a reference to it.
 */
using UnityEngine;

public class AndroidGestureManager : GestureManager
{
	string androidGestureInfoClassName =  "com.teldetec.deviceInfo.GestureManager";

	AndroidJavaObject gestureInfoObject;
	
	// Use this for initialization
	void Start () {
		gestureInfoObject = new AndroidJavaObject(androidGestureInfoClassName);
	}
	

}
