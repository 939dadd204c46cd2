/// <summary>
/// Adds a building kind to, or removes it from, the quest disable list of the AttackMain_PVP10
/// dialog. It then refreshes that dialog's build-count display for the current user's simulator
/// player. OnActive resolves the kind from BuildingCode, and Init applies the change once.
/// </summary>
public class PvPAction_BuildDisEnable : EventTriggerSystem.Action
{
	public string BuildingCode = string.Empty;
	public bool DisEnable = true;
	int BuildingKind;

	public override void OnActive()
	{
		BuildingKind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode, BaseTable.NrBuildingInfoType.RTS);
	}

	public override void Init()
	{
        var attackMainPvPDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);

        if (DisEnable == true)
        {
            // This check keeps each kind in the list at most once.
            if (attackMainPvPDlg.QuestDisEnableKindList.Contains(BuildingKind) == false)
            {
                //List에 PvP 코드가 없다면 
                attackMainPvPDlg.QuestDisEnableKindList.Add(BuildingKind);
            }
        }
        else
        {
            attackMainPvPDlg.QuestDisEnableKindList.Remove(BuildingKind);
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
