/*
 * Forwards push registration and local push scheduling or cancelling to a Java object created in
 * the constructor, logging and returning early whenever that object is null.
 */
using UnityEngine;

public class NrPush_Android : NrPush_Base
{
	AndroidJavaObject _pushObject = null;
	/// <summary>
	/// Fully qualified Java class that the constructor loads through JNI.
	/// </summary>
	readonly string _pushManagerClassName = "com.teldetec.androidpush.PushManager";
	
	public NrPush_Android() 
	{
		_pushObject = new AndroidJavaObject(_pushManagerClassName);
	}
	
	public override void RegisterGCM()
	{
		if(_pushObject == null )
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, ToastMessage(), _pushObject is Null");
			return;	
		}
		
		_pushObject.Call("RegisterGCM");
	}

	public override void SendLocalPush(int id, long time_ms, string message)
	{
		if(_pushObject == null )
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, ToastMessage(), _pushObject is Null");
			return;	
		}
		
		// Arguments cross JNI as int, long and string, so the Java method's signature must match
		// these types in this order.
		_pushObject.Call("SendLocalPush", id, time_ms, message);
	}

	public override void CancelLocalPush(int id)
	{
		if(_pushObject == null )
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, ToastMessage(), _pushObject is Null");
			return;	
		}
		
		_pushObject.Call("CancelLocalPush", id);
	}
}
