/// <summary>
/// Lets the player deploy DropCount more units of one kind and then closes that allowance. Init
/// clears the kind's UnitDropLimit flag, may preselect the kind, and stores how many of it are
/// already deployed. Execute compares the live deployed count against that baseline and restores
/// the flag once the allowance is used. The count comes from BattleRoom or from the simulator
/// player.
/// </summary>
public class Action_UnitDropLimit : EventTriggerSystem.Action
{
	public string UnitName = string.Empty;
    public int DropCount;

    int UnitKind;
    int precount;

    BaseTable.NrUnitInfo _unitinfo;

	public override void OnActive()
	{
	}

	public override void Init()
	{
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitName, BaseTable.NrUnitInfoType.SIEGE);

        _unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind);

        // The kind becomes the selected unit only if it was flagged and no kind is selected yet
        // (selection below zero).
        if (_unitinfo.UnitDropLimit && BattleRoomViewer.SelectedUnitKind < 0)
        {
            BattleRoomViewer.SelectedUnitKind = UnitKind;
        }

        _unitinfo.UnitDropLimit = false;
        
		if (false == GlobalFunc.IsSimulatorIntegration())
		{
            // Baseline count. In the simulator path it keeps its earlier value, initially 0, when
            // the player is not found.
            precount = NrTSingleton<BattleRoom>.Instance.GetDeployUnitCount(BattleRoom.eAlly.Offense, UnitKind);
        }
        else
		{
			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
			if (player != null)
			{
				precount = player.GetDeployUnitCount(UnitKind);
			}
		}

		BattleRoomViewer.Instance.UpdateReservedUnitCountUI(false);
	}

	public override bool Execute()
	{
		if (false == GlobalFunc.IsSimulatorIntegration())
		{
            // Example: precount 3 and DropCount 5 end the action once 8 of this kind are deployed;
            // until then Execute returns true.
            if (precount + DropCount <= NrTSingleton<BattleRoom>.Instance.GetDeployUnitCount(BattleRoom.eAlly.Offense, UnitKind))
            {
                _unitinfo.UnitDropLimit = true;
                NrTSingleton<BattleRoom>.Instance.UpdateReservedUnitCountUI();
                return false;
            }
        }
		else
		{
			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
			if (player != null)
			{
				int count = player.GetDeployUnitCount(UnitKind);
				if (precount + DropCount <= count)
				{
                    // The simulator path also clears the selected unit kind when the allowance
                    // runs out.
                    BattleRoomViewer.SelectedUnitKind = -1;
                    _unitinfo.UnitDropLimit = true;
					BattleRoomViewer.Instance.UpdateReservedUnitCountUI(false);
					return false;
				}
			}
		}

		return true;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format("{0} 유닛의 출진을 {1}마리 이상 제한한다.", this.UnitName, this.DropCount);
	}
}
