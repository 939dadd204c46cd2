/*
 * Target UID, grade, ranked and normal battle totals and wins, then nickname, guild name and
 * introduction as char arrays of Length 21, 11 and 65.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_TARGET_USERINFO_GET_ACK
	{
		public long i64TargetUID;
		public int i32TargetGrade;
		public int i32TargetRankTotalCnt;
		public int i32TargetRankWinCnt;
		public int i32TargetNormalTotalCnt;
		public int i32TargetNormalWinCnt;
		[Length(21)]
		public char[] szTargetNickName;
		[Length(11)]
		public char[] szTargetGuildName;
		[Length(65)]
		public char[] szTargetIntroduction;
	}
}
