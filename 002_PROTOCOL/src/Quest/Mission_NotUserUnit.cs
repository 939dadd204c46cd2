/*
 * Unit-count mission: parsing resolves a unit code and counting adds the reported amounts for that
 * index, but Verify treats Param2 as a ceiling rather than a target.
 */
using BaseTable;
using ValtaNix;

namespace Quest
{
	/// <summary>
	/// 내가 만들지 않은 유닛
	/// </summary>
	public class Mission_NotUserUnit : Mission
	{
		public Mission_NotUserUnit( string text ) : 
			base( text )
		{
		}

		public override void ParseData( string param1, out int out_param1, string param2, out int out_param2 )
		{
			out_param1 = 0;
			out_param2 = 0;

			// A failed code lookup leaves the negative index in Param1 and Param2 at 0.
			NrUnitInfoType type = NrTSingleton<QuestManager>.Instance.IsSIEGE() ? NrUnitInfoType.SIEGE : NrUnitInfoType.RTS;
			out_param1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode( param1.ToLower(), type );
			if ( out_param1 < 0 )
				return;

			out_param2 = int.Parse( param2 );
		}

		public override int CountData( QuestMissionData data, params int[] param )
		{
			//입력된 유닛과 같다면
			if ( data.Param1 == param[0] )
			{
				//숫자를 넣고
				return param[1];
			}
			return 0;
		}

		/// <summary>
		/// Passes while the tally stays at or below Param2: with Param2 3, counts 0 to 3 pass and 4
		/// fails, so the mission holds from the start until the ceiling is exceeded.
		/// </summary>
		public override bool Verify( QuestMissionData data, int count )
		{
			if ( data.Param2 < count )
				return false;
			return true;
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
