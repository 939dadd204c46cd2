/*
 * A flat record that carries a Result and block state, a replacement auth key, rank-battle and
 * league counters, eight push values, region and protection data, and then the nickname, level,
 * exp, cash, play time and introduction text.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_LOGIN_ACK
	{
		public int Result;
		public int blockMode;
		public long unblockDate;
		/// <summary>
		/// NewAuthKey, NickName, szIntroduction and push have no initializers, so each of them is
		/// null until assigned.
		/// </summary>
		[Length(65)]
		public char[] NewAuthKey;
		public byte EventFlag;
		public short UserStatus;
		public int LeaguePoint;
		public int MatchMarkingRating;
		public int Grade;
		public int ElevateTotalCnt;
		public int ElevateWinCnt;
		public int Exploit;
		public long SiegeQuestCompleteTime;
		public long PvpQuestCompleteTime;
		public int TotalRankBattleCount;
		public int WinRankBattleCount;
		public int BestTeamWorkPoint;
		public int BestTacticsPoint;
		public int BestEnemyPoint;
		[Length(8)]
		public int[] push;
		public int IsSchoolRegion;
		public int RegionLocalID;
		public int ProtectReceivedCash;
		public long ProtectTotalConnectTime;
		public int MasterLevel;
		public long UserID;
		public int FriendCnt;
		public int Friend_RecommandCnt;
		[Length(21)]
		public char[] NickName;
		public int Level;
		public int Exp;
		public int Cash;
		public long PlayTime;
		[Length(65)]
		public char[] szIntroduction;
	}
}
