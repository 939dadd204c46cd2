/*
 * Kills every Common or General unit that belongs to a given side, has a given unit code and is
 * within Range of (X, Y), once during Init. Outside the simulator it scans each ally's units
 * directly. In the simulator it queues a kill message carrying the same filters. Execute ends the
 * action immediately.
 */
using System.Collections.Generic;

public class Action_UnitKilling : EventTriggerSystem.Action
{
	/// <summary>
	/// Compared with the integer value of a BattleRoom.eAlly.
	/// </summary>
	public int Ally;
	public string UnitName = string.Empty;
	public float X;
	public float Y;
	public float Range = 128;

	// 범위 안에 있는 유닛을 모두 죽인다.

	public override void OnActive()
	{
	}

	public override void Init()
	{
		if (false == GlobalFunc.IsSimulatorIntegration())
		{
			List<GameDef.eUnitType> unitTypeList = new List<GameDef.eUnitType>();
			unitTypeList.Add(GameDef.eUnitType.Common);
			unitTypeList.Add(GameDef.eUnitType.General);
			List<GameDef.eUnitType> unitTypes = unitTypeList;

			foreach (var ally in NrTSingleton<BattleRoom>.Instance.ALLIES)
			{
				foreach (var unit in ally.GetUnits(unitTypes, this.X, this.Y, Range))
				{
					// A unit must match both the side and the exact unit code to die.
					if ((int)unit.Ally == Ally && unit.Info.Code == UnitName)
					{
						unit.Die();
					}
				}
			}
		}
		else
		{
			List<int> unitTypeList = new List<int>();
			unitTypeList.Add(1); // GameDef.eUnitType.Common
			unitTypeList.Add(2); // GameDef.eUnitType.General
			List<int> unitTypes = unitTypeList;

			// Only the Offense side maps to the current user's UID; any other side is sent as -1.
			long ally = -1;
			if (Ally == (int)BattleRoom.eAlly.Offense)
			{
				ally = NrTSingleton<CUser>.Instance.UID;
			}

			Simulator.SimMsgUnitKill newMsg = new Simulator.SimMsgUnitKill(SimBattleStage.simulator.curSimFrame + 2, (long)ally, unitTypes, this.X, this.Y, Range, UnitName, true);
			SimBattleStage.simulator.EnqueSyncMessage(newMsg);
		}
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
		return string.Format("좌표 ({0},{1}) 범위:{2}안에 있는 {3}유닛을 모두 죽인다", X, Y, Range, UnitName);
	}
}
