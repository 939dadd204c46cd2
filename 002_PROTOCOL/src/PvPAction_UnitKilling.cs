/*
 * Asks the simulator to kill units named UnitName within Range of (X, Y). It does this by
 * enqueuing a SimMsgUnitKill, two frames ahead, for the player chosen by UserNumber. isDieShow is
 * passed through with the message.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPAction_UnitKilling : EventTriggerSystem.Action {
	
	public string					UnitName = string.Empty;
	public int						UserNumber = 2;
	public float					X;
	public float					Y;
	public float					Range = 128f;
	public bool						isDieShow = false;
	
	public PvPAction_UnitKilling()
	{
	}
	public override void OnActive()
	{
	}
	public override void Init()
	{
		List<int> teamlist = new List<int>();
		// Teams 1 and 2 are always sent as the team list, whatever player is chosen.
		teamlist.Add(1);
		teamlist.Add(2);
		long UID = 1;
	
		// UserNumber defaults to 2, which gives UID -2. A value of 1 uses the local UID, and
		// unmatched values keep UID at 1.
		switch(UserNumber)
		{
		case 1:
			UID = NrTSingleton<CUser>.Instance.UID;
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
		
		Simulator.SimMsgUnitKill kill = new Simulator.SimMsgUnitKill(SimBattleStage.simulator.curSimFrame+2, UID, teamlist, X, Y, Range, UnitName, isDieShow);
		SimBattleStage.simulator.EnqueSyncMessage(kill);
		
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("좌표 ({0},{1}) 범위:{2}안에 있는 {3}유닛을 모두 죽인다",X,Y,Range,UnitName); }
}
