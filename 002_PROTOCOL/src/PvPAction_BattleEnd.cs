/// <summary>
/// Ends a campaign battle by sending the result once in Init through QuestManager, 1 for a win and
/// 0 for a loss. Execute then finishes at once.
/// </summary>
public class PvPAction_BattleEnd : EventTriggerSystem.Action
{
	public bool isWin = true;

	public override void OnActive()
	{
	}

	public override void Init()
	{
		SendResultPacket();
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
		if (isWin == true)
		{
			return string.Format("전투를 승리로 끝낸다");
		}
		else
		{
			return string.Format("전투를 패배로 끝낸다");
		}
	}


	public void SendResultPacket()
	{
		byte result = isWin ? (byte)1 : (byte)0;
		NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(result);
	}
}
