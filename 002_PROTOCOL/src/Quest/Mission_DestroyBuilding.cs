/*
 * Building-destruction mission: at load the building code is lower-cased and resolved to a table
 * index for the current battle type. Each reported destruction of that index adds its given
 * amount, and the mission passes once the tally reaches Param2.
 */
using BaseTable;
using ValtaNix;
using UnityEngine;

namespace Quest
{
	/// <summary>
	/// 건물 파괴
	/// </summary>
	public class Mission_DestroyBuilding : Mission
	{
		public Mission_DestroyBuilding( string text ) : 
			base( text )
		{
		}

		public override void ParseData( string param1, out int out_param1, string param2, out int out_param2 )
		{
			out_param1 = 0;
			out_param2 = 0;

			NrBuildingInfoType type;
			// Only RTS maps to the RTS building table; SIEGE and any other battle type use SIEGE,
			// so ParseData and Comment must resolve against the same table.
			switch ( BattleRoomViewer.BattleType )
			{
			case Simulator.SimBattleRoom.eBattleType.SIEGE:	type = NrBuildingInfoType.SIEGE;	break;
			case Simulator.SimBattleRoom.eBattleType.RTS:	type = NrBuildingInfoType.RTS;	break;
			default:												type = NrBuildingInfoType.SIEGE;	break;
			}
			out_param1 = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode( param1.ToLower(), type );
			// On a failed lookup the negative index is kept in Param1 and Param2 stays 0.
			if ( out_param1 < 0 )
				return;

			out_param2 = int.Parse( param2 );
		}

		/// <summary>
		/// param[0] is the destroyed building's index and param[1] the amount; e.g. Param1 7 with
		/// (7, 2) adds 2, and any other index adds 0.
		/// </summary>
		public override int CountData( QuestMissionData data, params int[] param )
		{
			//입력된 건물과 같다면
			if ( data.Param1 == param[0])
			{
				//숫자를 넣고
				return param[1];
			}
			return 0;
		}

		public override bool Verify( QuestMissionData data, int count )
		{
			if ( data.Param2 <= count )
				return true;
			return false;
		}

		public override string Comment( QuestMissionData data, int count )
		{
			NrBuildingInfoType type;
			switch ( BattleRoomViewer.BattleType )
			{
			case Simulator.SimBattleRoom.eBattleType.SIEGE:	type = NrBuildingInfoType.SIEGE;	break;
			case Simulator.SimBattleRoom.eBattleType.RTS:	type = NrBuildingInfoType.RTS;	break;
			default:												type = NrBuildingInfoType.SIEGE;	break;
			}
			NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get( data.Param1, type );
			if ( info == null )
				return string.Empty;

			string output = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref output, new object[]{
				NTextManager.Instance.GetText( "QuestTalk", TextKey, string.Empty ),
				"building", info.Name, "count1", count, "count2", data.Param2
			} );
			return output;
		}
	}
}
