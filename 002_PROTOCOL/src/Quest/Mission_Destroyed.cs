/*
 * Destruction-rate mission: Param1 holds the required percentage and each counted event adds 1,
 * but Verify ignores the tally and compares the requirement with the live break rate.
 */
using ValtaNix;
using UnityEngine;

namespace Quest
{
	/// <summary>
	/// 파괴율
	/// </summary>
	public class Mission_Destroyed : Mission
	{
		public Mission_Destroyed( string text ) : 
			base( text )
		{
		}

		public override void ParseData( string param1, out int out_param1, string param2, out int out_param2 )
		{
			out_param1 = 0;
			out_param2 = 0;

			out_param1 = int.Parse( param1 );
		}

		public override int CountData( QuestMissionData data, params int[] param )
		{
			//횟수
			return 1;
		}

		public override bool Verify( QuestMissionData data, int count )
		{
			// Under simulator integration the rate comes from the player's team in the simulated
			// battle room, scaled to a whole percent; e.g. 0.456 gives 46, which meets a Param1 of
			// 45. Otherwise BattleRoom.BreakPercent() is used.
			if ( GlobalFunc.IsSimulatorIntegration() )
			{
				int teamId = SimBattleStage.battleRoom.GetTeamID( NrTSingleton<CUser>.Instance.UID );
				int breakPercentage = System.Convert.ToInt32( System.Math.Round( SimBattleStage.battleRoom.GetBreakPoint( teamId ) * 100f ) );
				if ( data.Param1 <= breakPercentage )
				{
					return true;
				}
			}
			else
			{
				if ( data.Param1 <= NrTSingleton<BattleRoom>.Instance.BreakPercent() )
					return true;
			}
			return false;
		}

		public override string Comment( QuestMissionData data, int count )
		{
			string output = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref output, new object[]{
				NTextManager.Instance.GetText( "QuestTalk", TextKey, string.Empty ),
				"count", data.Param1
			} );
			return output;
		}
	}
}
