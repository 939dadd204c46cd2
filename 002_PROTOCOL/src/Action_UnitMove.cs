/*
 * Walks one description unit to a map cell, or shifts all description units by an offset, at a
 * given speed. OnActive copies the target cell, and Init sets targets, facing and speed and starts
 * the move. Execute is then polled until the units arrive. In the simulator, Init sends a move
 * message and the first Execute sends a stop message and finishes.
 */
using UnityEngine;

public class Action_UnitMove : EventTriggerSystem.Action
{
	public int UnitID = 10000;
	public float Speed = 2.4f;
	public int Point_x;
	public int Point_y;
	public bool AllUnitMove = false;
	/// <summary>
	/// Outside the simulator, the offsets are used only when AllUnitMove is set, and Point_x and
	/// Point_y only when it is not.
	/// </summary>
	public int DistanceX;
	public int DistanceY;

	int X;
	int Y;
	BattleUnit Unit;
	bool ismove;

	public override void OnActive()
	{
		X = Point_x;
		Y = Point_y;
	}

	public override void Init()
	{
		if (false == GlobalFunc.IsSimulatorIntegration())
		{
			if (AllUnitMove == false)
			{
				Unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[(short)UnitID];
				// Point_x becomes the map x and Point_y the map z; height stays 0.
				Unit.MapTargetPos = new Vector3(X, 0, Y);

				((TUnitObj)Unit.baseObj).LookAt(Unit.MapTargetPos);

				Unit.SetSpeed(Speed);
				Unit.MoveTo(Unit.MapTargetPos);
			}
			else
			{
				foreach (var key in NrTSingleton<BattleRoom>.Instance.DescriptionUnitList)
				{
					Unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[key.Key];
					// Positions are truncated to whole cells before the offset is added: a unit at
					// (10.7, 5.2) with offsets 3 and -2 targets (13, 0, 3). X and Y are
					// overwritten here, so they no longer hold the Point values.
					X = (int)Unit.Pos.x;
					Y = (int)Unit.Pos.z;
					Unit.MapTargetPos = new Vector3(X + DistanceX, 0, Y + DistanceY);

					((TUnitObj)Unit.baseObj).LookAt(Unit.MapTargetPos);

					Unit.SetSpeed(Speed);
					Unit.MoveTo(Unit.MapTargetPos);
				}
			}
		}
		else
		{
			Simulator.SimMsgUnitMoveTo newMsg = new Simulator.SimMsgUnitMoveTo(SimBattleStage.simulator.curSimFrame + 2, UnitID, X, Y, Speed, AllUnitMove, DistanceX, DistanceY);
			SimBattleStage.simulator.EnqueSyncMessage(newMsg);
		}

		// Set on both paths, so IsNext reads false until Execute sees arrival.
		ismove = true;
	}

	public override bool Execute()
	{
		if (false == GlobalFunc.IsSimulatorIntegration())
		{
			if (AllUnitMove == false)
			{
				float distance = NkUtil.Distance2DFromVec3(Unit.CenterPos, Unit.MapTargetPos);
				// A unit counts as arrived within 0.3 of its target on the ground plane, and is
				// stopped there.
				if (distance <= 0.3f)
				{
					Unit.Stop();
					ismove = false;
				}
			}
			else
			{
				foreach (var key in NrTSingleton<BattleRoom>.Instance.DescriptionUnitList)
				{
					Unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[key.Key];
					float distance = NkUtil.Distance2DFromVec3(Unit.CenterPos, Unit.MapTargetPos);
					if (distance <= 0.3f)
					{
						Unit.Stop();
					}
				}

				// The group finishes only when every description unit is in the Idle state; an
				// empty list finishes on the first call.
				int IdleUnitCount = 0;
				foreach (var key in NrTSingleton<BattleRoom>.Instance.DescriptionUnitList)
				{
					Unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[key.Key];
					if (Unit.State == BattleUnit.eState.Idle)
					{
						IdleUnitCount++;
					}
				}

				if(IdleUnitCount >= NrTSingleton<BattleRoom>.Instance.DescriptionUnitList.Count)
				{
					ismove = false;
				}
			}
		}
		else
		{
			// In the simulator, the first Execute call queues a stop for the same unit or group
			// two frames ahead and ends the action.
			Simulator.SimMsgUnitStop newMsg = new Simulator.SimMsgUnitStop(SimBattleStage.simulator.curSimFrame + 2, UnitID, AllUnitMove);
			SimBattleStage.simulator.EnqueSyncMessage(newMsg);

			ismove = false;
		}

		return IsNext() ? false : true;
	}

	public override bool IsNext()
	{
		return !ismove;
	}

	public override string GetComment()
	{
		if (AllUnitMove == false)
		{
			return string.Format("{0}번 유닛을 X:{1}, Y:{2} 좌표로 {3}의 스피드로 이동시켜라", UnitID, Point_x, Point_y, Speed);
		}
		else
		{
			return string.Format("모든 유닛을 X:{0}, Y:{1}만큼 {2}의 스피드로 이동시켜라", DistanceX, DistanceY, Speed);
		}
	}
}
