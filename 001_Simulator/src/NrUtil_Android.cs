/*
 * Routes device queries and actions to one Java object created in the constructor: device ID,
 * memory, storage, Wi-Fi state, emulator detection, location and toasts. Each method checks that
 * object first; when it is null, the method logs and returns a fallback (an empty string, 0, 0f or
 * false) instead of calling through. Otherwise, Call or Call<T> invokes the Java method of the
 * same name. The generic type has to match that method's Java return type.
 */
using UnityEngine;


public class NrUtil_Android : NrUtil_Base
{
    AndroidJavaObject _utilObject = null;
    readonly string _utilManagerClassName = "com.teldetec.androidutil.UtilManager";
	
	public NrUtil_Android() 
	{
		// 안드로이드 DLL에 Class 생성
        _utilObject = new AndroidJavaObject(_utilManagerClassName);
	}
	
	public override string getAndID() 
	{
        if (_utilObject == null)
        {
            Debug.Log("ERROR, NrUtil.cs, getAndID(), _utilObject is Null");
            // Returns an empty string here, unlike the base default of null, so a caller that
            // checks only for null still gets a value.
            return "";
        }
        return _utilObject.Call<string>("getAndID");  
	}
	
	public override void ToastMessage(string message, int duration) 
	{
        if (_utilObject == null)
        {
            Debug.Log("ERROR, NrUtil.cs, ToastMessage(), _utilObject is Null");
            return;
        }
		
		_utilObject.Call("ToastMessage", message, duration);

	}

	public override long GetAppMemory()
	{
		long memNum = 0;

		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, GetAppMemory(), _utilObject is Null");
			return memNum;
		}
		
		// Call<long> needs the Java method to return a Java long; a mismatched signature fails at
		// run time rather than at compile time.
		memNum = _utilObject.Call<long>("GetAppMemory");

		return memNum;  
	}
	
	public override long GetSDCardCapacity()
	{
		long memNum = 0;
		
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, GetSDCardCapacity(), _utilObject is Null");
			return memNum;
		}
		
		memNum = _utilObject.Call<long>("GetSDCardCapacity");
		
		return memNum;  
	}

	public override bool IsWifiConnect()	{
		
		bool bYes = false;
		
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, IsWifiConnect(), _utilObject is Null");
			return bYes;
		}

		bYes = _utilObject.Call<bool>("IsWifiConnect"); 

		return bYes;  
	}

	public override void OtherAppKill(){

		
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, OtherAppKill(), _utilObject is Null");
			return;
		}

		_utilObject.Call("OtherAppKill"); 

	}

	public override bool isEmulator()	{
		
		bool bYes = false;
		
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, isEmulator(), _utilObject is Null");
			return bYes;
		}
		
		bYes = _utilObject.Call<bool>("isEmulator"); 
		
		return bYes;  
	}

	public override float GetFreeMemInfo(){

		float fPer = 0f;
		
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, GetFreeMemInfo(), _utilObject is Null");
			return fPer;
		}
		
		// The result comes back as a Java float, with 0f standing in when the object is missing.
		fPer = _utilObject.Call<float>("GetFreeMemInfo"); 
		
		return fPer;

	}

	public override string GetGeoPosition()
	{
		
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, GetGeoPosition(), _utilObject is Null");
			return "";
		}
		
		return _utilObject.Call<string>("GetGeoPosition");  
	}

	public override void SetGPS(){
		
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, GetGeoPosition(), _utilObject is Null");
			return ;
		}
		
		_utilObject.Call("SetGPS");  
	}
}
