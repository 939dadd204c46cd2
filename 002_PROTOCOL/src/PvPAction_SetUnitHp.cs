/*
 * Sets both MaxHP and HP of every unit of one kind owned by a chosen player. It writes straight to
 * the simulator's BattleUnit objects instead of queuing a sync message. OnActive resolves UnitCode
 * to UnitKind, and Init then picks the player and walks its unit list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPAction_SetUnitHp : EventTriggerSystem.Action {
	public string					UnitCode = string.Empty;
	public int						HP = 100;
	public int						UserNumber;
	
	private int							UnitKind;
	private Simulator.BattlePlayer 		player;
	private BaseTable.NrBuildingInfo	info;
	
	public PvPAction_SetUnitHp()
	{
	}
	public override void OnActive()
	{
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode, BaseTable.NrUnitInfoType.RTS);
	}
	public override void Init()
	{
		int UID = 1;
	
		// UserNumber 1 maps to the local UID, and 2 to 4 map to -2 to -4. Any other value keeps
		// UID at 1.
		switch(UserNumber)
		{
		case 1:
			UID = (int)NrTSingleton<CUser>.Instance.UID;
			break;
		case 2:
			UID = -2;
			break;
		case 3:
			UID = -3;
			break;
		case 4:
			UID = -4;
			break;
		}
		
		player = SimBattleStage.battleRoom.GetPlayer(UID);
		
		BaseTable.NrUnitInfo UnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, BaseTable.NrUnitInfoType.RTS);
		// If the kind is not in the RTS unit table, the action ends without changing any unit.
		if(UnitInfo == null)
			return;
		
		List<Simulator.BattleUnit> plist = player.GetUnitList();
		foreach(Simulator.BattleUnit pList in plist)
		{
			if(pList.Kind != UnitKind)
			{
				continue;
			}
			else
			{
				// Both values are replaced, so a unit at 80/200 with HP set to 50 ends at 50/50.
				pList.MaxHP = HP;
				pList.HP = HP;
			}
			
		}
				
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0}유저의 {1}유닛 HP를 {2}로 설정한다", UserNumber, UnitCode, HP); }
}
