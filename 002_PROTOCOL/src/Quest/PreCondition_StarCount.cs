/*
 * Star precondition: passes when the player's total collected stars reach the required count.
 */
using ValtaNix;

namespace Quest
{
	/// <summary>
	/// 조건 - 별
	/// </summary>
	public class PreCondition_StarCount : PreCondition
	{
		public PreCondition_StarCount( string textkey ) : 
			base( textkey )
		{

		}

		public override bool Verify( params object[] param )
		{
			// param[0] is a numeric string; e.g. a requirement of "10" passes with 12 stars and
			// fails with 9.
			int needCount = int.Parse( (string)param[ 0 ] );
			int starCount = NrTSingleton<QuestManager>.Instance.GetTotalTakeStar();
			if ( starCount >= needCount )
				return true;
			return false;
		}

		/// <summary>
		/// Comment inserts param[0] as given, without parsing it.
		/// </summary>
		public override string Comment( params object[] param )
		{
			string output = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref output, new object[]{
				NTextManager.Instance.GetText( "Notify", TextKey, string.Empty ),
				"count", (string)param[ 0 ]
			} );
			return output;
		}
	}
}
