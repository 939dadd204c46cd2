/*
 * Holds the winning team byte and a result code, then twelve arrays each declared with Length(5);
 * none is allocated here, so all start null.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_PLUNDER_RESULT_SET_NFY
	{
		public byte byWinnerTeam;
		public int i32Result;
		[Length(5)]
		public int[] i32BuffExploit;
		[Length(5)]
		public int[] i32RewardExploit;
		[Length(5)]
		public int[] i32guildleaguepoint;
		[Length(5)]
		public long[] i64UIDs;
		[Length(5)]
		public int[] i32Total_LeaguePoint;
		[Length(5)]
		public int[] i32GetLeaguePoint;
		/// <summary>
		/// The three by-prefixed arrays are int arrays, so each entry has int width despite the
		/// prefix.
		/// </summary>
		[Length(5)]
		public int[] byElevateTotalCnt;
		[Length(5)]
		public int[] byElevateWinCnt;
		[Length(5)]
		public int[] byElevateStatus;
		[Length(5)]
		public int[] i32TotalExploit;
		[Length(5)]
		public int[] i32TotalRankBattleCnt;
		[Length(5)]
		public int[] i32WinRankBattleCnt;
	}
}
