/*
 * Drops DropCount Offense units of one kind on a fixed cell, one every DropDelay seconds. OnActive
 * resolves the kind and resets the count, and Init starts the timer. Execute performs each drop
 * through BattleRoom or a simulator message and ends once DropCount drops are done.
 */
using System;
using UnityEngine;

public class Action_UnitDrop : EventTriggerSystem.Action
{
	public string Unit = string.Empty;
	public int DropPoint_x;
	public int DropPoint_y;
	public int DropCount = 1;
	public float DropDelay = 0.5f;
	public bool ExDropLimit = false;

	private int UnitKind;
	private int _DroppedCount;
	private float _PreDropTime;



	public override void OnActive()
	{
		_DroppedCount = 0;
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(Unit, BaseTable.NrUnitInfoType.SIEGE);

		// A negative kind from the code lookup falls back to parsing Unit as a numeric kind.
		if (UnitKind < 0 && !string.IsNullOrEmpty(Unit))
		{
			UnitKind = int.Parse(Unit);
		}
	}

	public override void Init()
	{
		_PreDropTime = Time.realtimeSinceStartup;
	}

	public override bool Execute()
	{
		// The first drop also waits DropDelay after Init.
		if (Math.Abs(_PreDropTime - Time.realtimeSinceStartup) < DropDelay)
		{
			return true;
		}

		if (GlobalFunc.IsSimulatorIntegration() == false)
		{
			NrTSingleton<BattleRoom>.Instance.DeploySoldier(BattleRoom.eAlly.Offense, UnitKind, true, DropPoint_x, DropPoint_y);
			// With ExDropLimit set, ChangeUnitDropLimit gets the Space of this kind at the Offense
			// ally's current level; nothing changes when the table has no entry.
			if (ExDropLimit == true)
			{
				int unitlevel = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense).GetLevelByKind(UnitKind);
				var untilinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, unitlevel, BaseTable.NrUnitInfoType.SIEGE);
				if (untilinfo != null)
				{
					NrTSingleton<BattleRoom>.Instance.ChangeUnitDropLimit(untilinfo.Space);
					NrTSingleton<BattleRoom>.Instance.UpdateDropLimitUI();
				}
			}
		}
		else
		{
			// ExDropLimit is carried in the message so the simulator side receives the same
			// choice; scheduled two frames ahead.
			Simulator.SimMsgQuestDrop newMsg = new Simulator.SimMsgQuestDrop(SimBattleStage.simulator.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, UnitKind, 0, (float)DropPoint_x, (float)DropPoint_y, false, ExDropLimit, true);
			SimBattleStage.simulator.EnqueSyncMessage(newMsg);
		}

		_DroppedCount++;
		_PreDropTime = Time.realtimeSinceStartup;

		// Cleared after every drop on both paths.
		NrTSingleton<BattleRoom>.Instance.IsDropUnit = false;

		return IsNext() ? false : true;
	}

	public override bool IsNext()
	{
		return _DroppedCount >= DropCount ? true : false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 유닛을 {1} 초 간격으로 {2} 마리 X:{3} Y:{4}에 떨어트린다.",
							Unit, DropDelay.ToString(), DropCount.ToString(), DropPoint_x.ToString(), DropPoint_y.ToString());
	}
}
