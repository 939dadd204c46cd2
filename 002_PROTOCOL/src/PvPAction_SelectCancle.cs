using UnityEngine;

public class PvPAction_SelectCancle : EventTriggerSystem.Action {
	public PvPAction_SelectCancle()
	{
	}
	public override void OnActive()
	{
	}
	public override void Init()
	{
		// Building selection is released first, and then the grid goes back to DEFAULT so no
		// building's command grid stays shown.
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
		AttackMainPvPDlg kDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		kDlg.InitGridList(AttackMainPvPDlg.eGridType.DEFAULT);
		
		//유닛 선택 해제
		MainCameraController	kCurCtrl			= GlobalFunc.GetCamera();		
		GameObject _SelectObject					= kCurCtrl.SelectGameObject;
		// SendMessage uses DontRequireReceiver, so a selected object without an OnPressCancel
		// handler is skipped without an error.
		if(_SelectObject != (GameObject)null)
		{
			_SelectObject.SendMessage("OnPressCancel",SendMessageOptions.DontRequireReceiver);
			_SelectObject = null;
		}
				
		
		
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("선택된 유닛과 건물을 해제한다."); }
}
