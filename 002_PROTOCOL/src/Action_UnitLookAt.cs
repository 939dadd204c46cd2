/// <summary>
/// Turns one listed unit, or all of them, to face LookAt.
/// </summary>
public class Action_UnitLookAt : EventTriggerSystem.Action
{
	public int UnitID = 10000;
	public eAniDirection LookAt = eAniDirection.NorthEast;
	public float angle = 0f;
	public bool AllUnitLookAt = false;

	public enum eAniDirection
	{
		SouthEast = 3,
		NorthWest = 7,
		SouthWest = 5,
		NorthEast = 1,
		East = 2,
		West = 6,
		South = 4,
		North = 0,
	}



	public override void OnActive()
	{
	}

	public override void Init()
	{
		// Each direction maps to a fixed angle, mostly 45 degrees apart (North 20, NorthEast 65
		// and so on); NorthWest is 330, only 40 past West. Any other value keeps the current
		// angle.
		switch (LookAt)
		{
			case eAniDirection.North:
				angle = 20f;
				break;
			case eAniDirection.NorthEast:
				angle = 65f;
				break;
			case eAniDirection.East:
				angle = 110f;
				break;
			case eAniDirection.SouthEast:
				angle = 155f;
				break;
			case eAniDirection.South:
				angle = 200f;
				break;
			case eAniDirection.SouthWest:
				angle = 245f;
				break;
			case eAniDirection.West:
				angle = 290f;
				break;
			case eAniDirection.NorthWest:
				angle = 330f;
				break;
			default:
				break;
		}

		if (false == GlobalFunc.IsSimulatorIntegration())
		{
			if (AllUnitLookAt == false)
			{
				// The indexer throws if UnitID is missing from DescriptionUnitList; the id is cast
				// to short.
				BattleUnit unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[(short)UnitID];
				unit.baseObj.SetDirection(angle, false);
			}
			else
			{
				foreach (var key in NrTSingleton<BattleRoom>.Instance.DescriptionUnitList)
				{
					BattleUnit unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[key.Key];
					unit.baseObj.SetDirection(angle, false);
				}
			}
		}
		else
		{
			Simulator.SimMsgUnitLookAt newMsg = new Simulator.SimMsgUnitLookAt(SimBattleStage.simulator.curSimFrame + 2, UnitID, angle, AllUnitLookAt);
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
		if (AllUnitLookAt == false)
		{
			return string.Format("{0}번 유닛을 {1}방향으로 바라보게 해라", UnitID, LookAt.ToString());
		}
		else
		{
			return string.Format("모든 유닛을 {0}방향으로 바라보게 해라", LookAt.ToString());
		}
	}
}
