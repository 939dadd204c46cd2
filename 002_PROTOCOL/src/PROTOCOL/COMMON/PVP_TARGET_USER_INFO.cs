/*
 * Describes a target user through name, guild and introduction char arrays of declared lengths 21,
 * 11 and 65, all left null until assigned, then grade, rank and normal match counts, and a UID.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.COMMON
{
	public class PVP_TARGET_USER_INFO
	{
		[Length(21)]
		public char[] szTargetNickName;
		[Length(11)]
		public char[] szTargetGuildName;
		[Length(65)]
		public char[] szTargetIntroduction;
		public int i32TargetGrade;
		public int i32TargetRankTotalCnt;
		public int i32TargetRankWinCnt;
		public long i64TargetUID;
		public int i32TargetNormalTotalCnt;
		public int i32TargetNormalWinCnt;
	}
}
