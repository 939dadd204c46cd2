using UnityEngine;

public class NrUtilManager : NrTSingleton<NrUtilManager> {

	// 생성자
	NrUtilManager(){
	}
	
	// 전역 멤버 변수. Initialize()에서 초기
	private NrUtil_Base mNrUtil_Base;

	// 초기화 함수
	public bool Initialize(){

		// Always picks the Android helper, and getNrUtil returns null until this runs.
		mNrUtil_Base = new NrUtil_Android();
	   
		return true;
	}

	public NrUtil_Base getNrUtil() {
		return mNrUtil_Base;
	}

	
}
