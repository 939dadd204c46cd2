/*
 * Orders each non-worker soldier, general and mechanic of one player toward (X, Y). It enqueues
 * one SimMsgUnitTargeting per unit, two frames past the current simulation frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPAction_UnitMove : EventTriggerSystem.Action {
	
	public int					X;
	public int					Y;
	public int					UserNumber = 2;
	public int					BuildingPlayerNumber = 1;
	public bool					isAttackMove	= true;
	private short				selUnitID		= -10000;
		
	public PvPAction_UnitMove()
	{
	}
	public override void OnActive()
	{
	}
	public override void Init()
	{
		int UID = 1;
	
		switch(BuildingPlayerNumber)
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
		
		// selUnitID is -10000 when isAttackMove is set and -1 otherwise. It is passed as the
		// target field of each targeting message.
		selUnitID = isAttackMove ? (short) -10000 : (short)-1;
		Simulator.BattlePlayer 	player = SimBattleStage.battleRoom.GetPlayer(UID);
		
		// UserNumber defaults to 2, so with no changes the units of UID -2 are moved.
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
		
		// Soldiers, generals and mechanics are gathered into one list, in that order, before any
		// order is issued.
		List<Simulator.BattleUnit>  unitlist = new List<Simulator.BattleUnit>();
		
		for(int i = 0; i<player.GetSoldierList().Count; i++ )
		{
			Simulator.BattleUnit so = player.GetSoldierList()[i];
			unitlist.Add(so);
		}
		
		for(int i = 0; i<player.GetGeneralList().Count; i++ )
		{
			Simulator.BattleUnit general = player.GetGeneralList()[i];						
			unitlist.Add(general);
		}
		
		for(int i = 0; i<player.GetMechanicList().Count; i++ )
		{
			Simulator.BattleUnit mec = player.GetMechanicList()[i];						
			unitlist.Add(mec);	
		}
		

		for(int i =0; i< unitlist.Count; i++)
		{
			//건설자는 이동 하지 않는다.
			if(GameDef.IsWorker(unitlist[i].Kind) == true)
				continue;
			
			// Each unit gets its own message for the same target frame, with its ID cast to int.
			Simulator.SimMsgUnitTargeting mv = new Simulator.SimMsgUnitTargeting(SimBattleStage.simulator.curSimFrame+2,(int)unitlist[i].ID, selUnitID, X, Y);
		
			SimBattleStage.simulator.EnqueSyncMessage(mv);
		}
		
		
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0} 유저의 유닛들을 X:{1}, Y:{2}로 이동시킨다",UserNumber, X,Y); }
}
