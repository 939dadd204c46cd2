/*
 * Precondition that passes when the player's territory holds at least one building of a given code
 * at or above a given level; its Comment always returns empty text.
 */
using BaseTable;
using ValtaNix;
using System.Collections.Generic;

namespace Quest
{
	/// <summary>
	/// 조건 - 건물
	/// </summary>
	public class PreCondition_BuildingLevel : PreCondition
	{
		public PreCondition_BuildingLevel( string textkey ) : 
			base( textkey )
		{

		}

		public override bool Verify( params object[] param )
		{
            string code = (string)param[0];
			// param[0] and param[1] must be strings, and the level string must parse as an int or
			// int.Parse throws.
			int level = int.Parse( (string)param[ 1 ] );
			
			NrBuildingInfoType type;
			switch ( BattleRoomViewer.BattleType )
			{
			case Simulator.SimBattleRoom.eBattleType.SIEGE:	type = NrBuildingInfoType.SIEGE;	break;
			case Simulator.SimBattleRoom.eBattleType.RTS:	type = NrBuildingInfoType.RTS;	break;
			default:												type = NrBuildingInfoType.SIEGE;	break;
			}
			int index = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode( code, type );
			if ( index < 0 )
				return false;

			List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetBuildings( index, true, true, true );
			if ( buildings == null )
				return false;

			// One qualifying building is enough: levels 2 and 5 against a required 4 pass.
			foreach ( CTerritoryBuilding building in buildings )
			{
				if ( building.level >= level )
					return true;
			}
			return false;
		}

		public override string Comment( params object[] param )
		{
			return string.Empty;
		}
	}
}
