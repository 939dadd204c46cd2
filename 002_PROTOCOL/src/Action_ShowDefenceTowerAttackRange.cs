/*
 * Turns the attack-range display of the main player's defense towers of one building type on or
 * off. Init resolves BuildingCode to a kind, and logs and stops on a negative kind. It then walks
 * the buildings of that kind owned by player -1 and toggles the range view only on those that
 * GameDef reports as defense towers.
 */
using UnityEngine;
using Simulator;

public class Action_ShowDefenceTowerAttackRange : EventTriggerSystem.Action
{
    public string		BuildingCode = string.Empty;
	public bool			isShow = true;

    public override void Init()
    {
        int Kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(BuildingCode, BaseTable.NrUnitInfoType.BUILDING);
        if (Kind < 0)
        {
            Debug.LogError("Error Unit Code!!");
            return;
        }

		BattlePlayer mainPlayer = SimBattleStage.battleRoom.GetPlayer(-1);
		for( int i=0; i<mainPlayer.GetBuildingList(Kind).Count; i++ )
		{
			Simulator.BattleUnit unit = mainPlayer.GetBuildingList(Kind)[i];
			if( GameDef.IsDefenseTower(unit.Kind) )
			{
				BattleRoomViewer.Instance.GetUnit(unit.ID).get_obj().ShowRangeForQuest( isShow );
			}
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
        return string.Format("방어 건물의 화각을 보여준다." );
    }
}
