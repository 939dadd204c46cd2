/// <summary>
/// Refills the number of units that may still be dropped, once in Init. Outside the simulator it
/// sets BattleRoom's limit to UnitDropMax; in the simulator it queues a charge message for the
/// current user two frames ahead. Execute then finishes at once.
/// </summary>
public class Action_UnitDropLimitCharge : EventTriggerSystem.Action
{
	public override void Init()
	{
		if (false == GlobalFunc.IsSimulatorIntegration())
		{
			NrTSingleton<BattleRoom>.Instance.ChangeUnitDropLimit(NrTSingleton<BattleRoom>.Instance.UnitDropMax);
			NrTSingleton<BattleRoom>.Instance.UpdateDropLimitUI();
		}
		else
		{
			Simulator.SimMsgDropLimitCharge newMsg = new Simulator.SimMsgDropLimitCharge(SimBattleStage.simulator.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID);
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
		return string.Format("출격 시킬 수 있는 유닛 수를 다시 채운다.");
	}
}
