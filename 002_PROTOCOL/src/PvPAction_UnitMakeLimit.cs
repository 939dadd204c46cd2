/*
 * Adds or removes a unit kind and a tech kind in the PvP main dialog's QuestLimitKindList. It then
 * redraws the production UI for the currently selected building. OnActive resolves UnitCode to the
 * UnitKind that Init uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Simulator;


public class PvPAction_UnitMakeLimit : EventTriggerSystem.Action {
	public string UnitCode = string.Empty;
	public bool isUnitLimit;
	public bool isTechLimit;
	public int TechKind = 7003;
	
    private int UnitKind;	

	public PvPAction_UnitMakeLimit()
	{
	}
	public override void OnActive()
	{
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode, BaseTable.NrUnitInfoType.RTS);
	}
	public override void Init()
	{
		AttackMainPvPDlg kDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// An explicit cast throws InvalidCastException if the selected object is not a
		// TBuildingObj.
		TBuildingObj tTBuilding = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		
		if(isUnitLimit == true)
		{	
			// The Contains check stops the same kind being added twice when the limit is applied
			// again. Removing a kind that is not in the list does nothing.
			if(kDlg.QuestLimitKindList.Contains(UnitKind) == false)
				kDlg.QuestLimitKindList.Add(UnitKind);			
		}
		else
		{		
			kDlg.QuestLimitKindList.Remove(UnitKind);	
		}
		
		// The tech flag is independent of the unit flag. With the defaults, isTechLimit is false,
		// so TechKind 7003 is removed from the list on every run.
		if( isTechLimit == true)
		{
			if(kDlg.QuestLimitKindList.Contains(TechKind) == false)			
				kDlg.QuestLimitKindList.Add(TechKind);			
		}
		else
		{
			kDlg.QuestLimitKindList.Remove(TechKind);
		}
		
		kDlg.Update_MakeUnitUI(tTBuilding);		
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0}유닛 생산을 제어한다", UnitCode); }
}
