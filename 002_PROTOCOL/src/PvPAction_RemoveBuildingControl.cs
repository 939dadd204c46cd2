using UnityEngine;
using System;

public class PvPAction_RemoveBuildingControl : EventTriggerSystem.Action {
	public bool IsLimit = true;

	public PvPAction_RemoveBuildingControl()
	{
	}
	public override void OnActive()
	{
	}
	/// <summary>
	/// This only stores the flag on the battle main dialog, and that dialog must already exist
	/// because kDlg is not null-checked.
	/// </summary>
	public override void Init()
	{
		AttackMainPvPDlg kDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		kDlg.IsQuestControl_RemoveBuilding = IsLimit;
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("건물 철거 버튼을 {0} 시킨다.", IsLimit); }
}
