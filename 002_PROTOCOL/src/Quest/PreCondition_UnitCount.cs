/*
 * Unit precondition: resolves a unit code to a table index for the current mode, then compares the
 * territory's count of that unit with a required number. Comment names the unit and the
 * requirement.
 */
using BaseTable;
using ValtaNix;

namespace Quest
{
	/// <summary>
	/// 조건 - 유닛
	/// </summary>
	public class PreCondition_UnitCount : PreCondition
	{
		public PreCondition_UnitCount( string textkey ) : 
			base( textkey )
		{

		}

		public override bool Verify( params object[] param )
		{
			string code = (string)param[ 0 ];
			int count = int.Parse( (string)param[ 1 ] );

			//SIEGE <--> CAMPAIN 반대로 가져옴
			NrUnitInfoType type = NrTSingleton<QuestManager>.Instance.IsSIEGE() ? NrUnitInfoType.SIEGE : NrUnitInfoType.RTS;
			// An unknown code fails the check; the same lookup in Comment yields empty text.
			int kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode( code, type );
			if ( kind < 0 )
				return false;

			int needCount = NrTSingleton<CTerritory>.Instance.GetUnitCount( kind );
			// Passes at or above the required number: a requirement of 3 passes with 3 or more
			// units.
			return needCount >= count;
		}

		public override string Comment( params object[] param )
		{
			string code = (string)param[ 0 ];
			int count = int.Parse( (string)param[ 1 ] );

			//SIEGE <--> CAMPAIN 반대로 가져옴
			NrUnitInfoType type = NrTSingleton<QuestManager>.Instance.IsSIEGE() ? NrUnitInfoType.SIEGE : NrUnitInfoType.RTS;
			int kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode( code, type );
			if ( kind < 0 )
				return string.Empty;

			// The index is resolved again to fetch the display name for the unit slot.
			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get( kind, type );
			if ( info == null )
				return string.Empty;

			string output = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref output, new object[]{
				NTextManager.Instance.GetText( "Notify", TextKey, string.Empty ),
				"unit", info.Name, "count", count.ToString()
			} );
			return output;
		}
	}
}
