/*
 * Sends the simulator a message that sets or clears the super-unit state of units named UnitName
 * within Range of X, Y. UserNumber 1 maps to the current user's UID, 2 to 4 map to -2 to -4, and
 * any other number keeps the default of 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Action_SetSuperUnit : EventTriggerSystem.Action
{
	public float X;
	public float Y;
	public bool isSuperMan;
	public string UnitName = string.Empty;
	public int UserNumber = 1;
	public float Range = 128f;

	public override void OnActive() 
	{
	}
	
	public override void Init()
	{
		List<int> TargetList = new List<int>() { 1, 2 };

		long userID = 1;

		switch( UserNumber )
		{
		case 1:
			userID = NrTSingleton<CUser>.Instance.UID;
			break;

		case 2:
			userID = -2;
			break;

		case 3:
			userID = -3;
			break;

		case 4:
			userID = -4;
			break;

		}

		// The message is stamped two frames past the simulator's current frame and queued as a
		// sync message with the fixed target list 1 and 2.
		Simulator.SimMsgSuperUnit mod = new Simulator.SimMsgSuperUnit(SimBattleStage.simulator.curSimFrame + 2, userID, TargetList, X, Y, Range, UnitName, isSuperMan);
		SimBattleStage.simulator.EnqueSyncMessage(mod);
	}

	public override bool Execute()
	{
		return false;
	}
	
	public override bool IsNext()
	{
		return true;
	}
	
	public override string GetComment()
	{
		return string.Format("좌표 ({0},{1}) 범위:{2}안에 있는 {3}유닛의 슈퍼맨 상태를 {4}시킨다", X, Y, Range, UnitName, isSuperMan);
	}
}
