/*
 * Overrides a tech's upgrade time in the shared PvP tech table. It then asks the simulator to
 * start that upgrade at one of the local player's buildings of the required kind.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PvPAction_UpgradeTech : EventTriggerSystem.Action {
	public int UpgradeTime;
	public int Techkind;

	public PvPAction_UpgradeTech()
	{
	}
	public override void OnActive()
	{
	}
	public override void Init()
	{
		Dictionary<int, BaseTable.NrPvpTech> TempTechInfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.GetTable() as Dictionary<int, BaseTable.NrPvpTech>;				
		
		// Only the entry whose key equals Techkind is changed. Its new upgrade_time is seen by
		// every later reader of the table, including the Get call below.
		foreach(KeyValuePair<int,BaseTable.NrPvpTech> kTemp in TempTechInfo)
		{
			if(kTemp.Key != Techkind)
			{
				continue;
			}
			else
			{
				kTemp.Value.upgrade_time = UpgradeTime;
			}
		}
		
		BaseTable.NrPvpTech TechInfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get( Techkind, SimBattleStage.battleRoom.Type ) as BaseTable.NrPvpTech;
		Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		int uid = 0;
		
		// If several required buildings exist, the last one in the list supplies the uid. If there
		// are none, uid stays 0.
		foreach(Simulator.BattleUnit building in player.GetBuildingList(TechInfo.require_building_kind))
		{
			uid = building.ID;
		}
			
		// Like the other simulator actions, the upgrade message is queued two frames past the
		// current simulation frame.
		Simulator.SimMsgUpgradeUnit msg = new Simulator.SimMsgUpgradeUnit(SimBattleStage.simulator.curSimFrame+2, uid, Techkind);
		SimBattleStage.simulator.EnqueSyncMessage(msg);			
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0} 테크를 {1}초 동안 업그레이드 시킨다.", Techkind, UpgradeTime); }
}
