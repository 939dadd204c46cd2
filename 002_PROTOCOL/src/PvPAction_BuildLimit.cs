/// <summary>
/// Works like PvPAction_BuildDisEnable but on the dialog's QuestLimitKindList. When isLimit is set,
/// the building kind is added once; when it is clear, the kind is removed. The build-count display
/// is then refreshed for the current user's simulator player.
/// </summary>
public class PvPAction_BuildLimit : EventTriggerSystem.Action
{
	public string BuildingCode = string.Empty;
	public bool isLimit = false;
	int BuildingKind;

	public override void OnActive()
	{
		//건물 코드로 건물 종류를 얻어 온다
		BuildingKind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode, BaseTable.NrBuildingInfoType.RTS);
	}

	public override void Init()
	{
		var attackMainPvPDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);

		if (isLimit == true)
		{
			// Like the disable list, this check keeps each kind in the list at most once.
			if (attackMainPvPDlg.QuestLimitKindList.Contains(BuildingKind) == false)
			{
				//List에 PvP 코드가 없다면 
				attackMainPvPDlg.QuestLimitKindList.Add(BuildingKind);
			}
		}
		else
		{
			attackMainPvPDlg.QuestLimitKindList.Remove(BuildingKind);
		}

		Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		attackMainPvPDlg.UpdateReservedBuildCountUI(player);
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
        return string.Format("{0}건물의 생산을 제어한다", this.BuildingCode);
    }
}
