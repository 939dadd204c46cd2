/*
 * Kill mission: the unit code is resolved to a unit-table index for siege or RTS mode. Each kill
 * report for that index adds its amount, and the mission passes once the tally reaches Param2.
 */
using BaseTable;
using ValtaNix;

namespace Quest
{
	/// <summary>
	/// 유닛 잡기
	/// </summary>
	public class Mission_KillUnit : Mission
	{
		public Mission_KillUnit( string text ) : 
			base( text )
		{
		}

		public override void ParseData( string param1, out int out_param1, string param2, out int out_param2 )
		{
			out_param1 = 0;
			out_param2 = 0;

			// The table type must match the one Comment uses, because the same index is looked up
			// again there to show the unit name.
			NrUnitInfoType type = NrTSingleton<QuestManager>.Instance.IsSIEGE() ? NrUnitInfoType.SIEGE : NrUnitInfoType.RTS;
 			out_param1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode( param1.ToLower(), type );
			if ( out_param1 < 0 )
				return;

			out_param2 = int.Parse( param2 );
		}

		public override int CountData( QuestMissionData data, params int[] param )
		{
			//입력된 유닛과 같다면
			if ( data.Param1 == param[0])
			{
				//숫자를 넣고
				return param[1];
			}
			return 0;
		}

		/// <summary>
		/// Passes at or above the target: with Param2 5, a tally of 5 or more passes.
		/// </summary>
		public override bool Verify( QuestMissionData data, int count )
		{
			if ( data.Param2 <= count )
				return true;
			return false;
		}

		public override string Comment( QuestMissionData data, int count )
		{
			NrUnitInfoType type = NrTSingleton<QuestManager>.Instance.IsSIEGE() ? NrUnitInfoType.SIEGE : NrUnitInfoType.RTS;
			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get( data.Param1, type );
			if ( info == null )
				return string.Empty;

			string output = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref output, new object[]{
				NTextManager.Instance.GetText( "QuestTalk", TextKey, string.Empty ),
				"unit", info.Name, "count1", count, "count2", data.Param2
			} );
			return output;
		}
	}
}
