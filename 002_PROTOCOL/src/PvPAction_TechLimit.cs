using UnityEngine;
using System;
using System.Collections.Generic;

public class PvPAction_TechLimit : EventTriggerSystem.Action {
	public enum eGridType
	{
		SCHOOL,				// 사관학교
		TOWER_01,			// 정찰탑
		WORKSHOP,			// 작업장
	}
	public bool isLimit;
	public int TechKind = 7021;
	public eGridType Gridtype = eGridType.TOWER_01;		
		

	public PvPAction_TechLimit()
	{
	}
	public override void OnActive()
	{
	}
	public override void Init()
	{
		AttackMainPvPDlg kDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// The selected object is cast straight to TBuildingObj, and this throws if the selection
		// is some other type.
		TBuildingObj tTBuilding = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		
		// The Contains check keeps TechKind from being added twice, so a single Remove is enough
		// to lift the limit.
		if(isLimit == true)
		{	
			if(kDlg.QuestLimitKindList.Contains(TechKind) == false)
				kDlg.QuestLimitKindList.Add(TechKind);			
		}
		else
		{		
			kDlg.QuestLimitKindList.Remove(TechKind);	
		}
		
		// The production UI is refreshed right away so the limit shows on the currently selected
		// building.
		kDlg.Update_MakeUnitUI(tTBuilding);
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0}테크를 제어한다", TechKind); }
}
