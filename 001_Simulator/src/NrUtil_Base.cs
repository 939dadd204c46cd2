using UnityEngine;

/// <summary>
/// Supplies a fallback for every query: null for getAndID and GetGeoPosition, 0 for the numbers and
/// false for the flags, while the actions do nothing. Subclasses that override nothing, such as the
/// editor and iOS versions, return exactly these values. The Android version returns an empty
/// string instead of null when its Java object is missing, so callers of the string queries must
/// handle both null and empty.
/// </summary>
public abstract class NrUtil_Base : MonoBehaviour 
{
	/// <summary>
	/// Protected, so only subclasses can construct it.
	/// </summary>
	protected NrUtil_Base() {}

	//-----------------------------------------------------------------------------------
	// getAndID
	// 클라이언트 폰의 고유값을 가져옵니다.
	//-----------------------------------------------------------------------------------
	public virtual string getAndID()  { return null; }



	//-----------------------------------------------------------------------------------
	// ToastMessage
	// 화면 하단에 메시지창을 Pop하며, Tap 하거나, duration 만큼 시간이 지나면 사라집니다.
	// @param string message - 화면에 표시할 메시지
	// @param int duration - 메시지를 표시할 시간        
	//-----------------------------------------------------------------------------------
	public virtual void ToastMessage(string message, int duration) {}
	
    //-----------------------------------------------------------------------------------
    // GetAppMemory
    // Heap영역에 할당된 메모리 Size
    //-----------------------------------------------------------------------------------	
	public virtual long  GetAppMemory() { return 0;}



	//-----------------------------------------------------------------------------------
	// GetSDCardCapacity
	// SDCard 용량을 Byte로 가져옴    
 	//-----------------------------------------------------------------------------------
	public virtual long   GetSDCardCapacity() { return 0;}



	//-----------------------------------------------------------------------------------
	// IsWifiConnect
	// 와이파이 연결상태 InPUT:N/A, OutPUT:BOOL
	//-----------------------------------------------------------------------------------
	public virtual bool IsWifiConnect() { return false;}

   
    //-----------------------------------------------------------------------------------
    // OtherAppKill
    // 다른 어플리케이션을 레벨이 낮은 어플리케이션들을 종료 시킨다. 
    //-----------------------------------------------------------------------------------
	public virtual void OtherAppKill() {}

    //-----------------------------------------------------------------------------------
    // isEmulator
    // 에뮬레이터 검출
    //-----------------------------------------------------------------------------------
    public virtual bool isEmulator() { return false;}
	
    //-----------------------------------------------------------------------------------
    // GetFreeMemInfo
    // 메모리 여유공간과 사용가능한 메모리
    //-----------------------------------------------------------------------------------
    public virtual float GetFreeMemInfo() { return 0.0f;}
    
	//-----------------------------------------------------------------------------------
	// GetGeoPosition
	// GPS 정보 가져오기
	//-----------------------------------------------------------------------------------
	public virtual string GetGeoPosition()  { return null; }

	//-----------------------------------------------------------------------------------
	// SetGPS
	// GPS 설정창 열기
	//-----------------------------------------------------------------------------------
	public virtual void SetGPS()  { }



    
	
}
