/*
 * One search result: a short map ID and random seed, rice and bonus gold, a plunder ID, win and
 * lose scores, an ID of Length(21), the defender's UID and palace level, counts of buildings,
 * beacon units, camp data, items and units, a Result, and balance, control and matching scores for
 * both sides.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_TARGET_SEARCH_ACK
	{
		public short MapUniq;
		public int RandSeed;
		public int Rice;
		public int Treasurechest_Bonus_Gold;
		public long PlunderID;
		public int LoseSocre;
		public int WinSocre;
		[Length(21)]
		public char[] ID;
		public int rankinggroupkind;
		public long DefenseUID;
		public int DefensePalaceLevel;
		public int BuildCnt;
		public int BeaconUnitCnt_Defender;
		public int BeaconUnitCnt_Attacker;
		public int CampUnitDataCnt;
		public int CampGeneralDataCnt;
		public int ItemNum;
		public int UnitCnt;
		public int Result;
		public int SearchOwnerCostSub_TotalRice;
		public int MapHash;
		public int AttackBalanceScore;
		public int AttackFootControlPoint;
		public int AttackerMatchingScore;
		public int DefenseBalanceScore;
		public int DefenseFootControlPoint;
		public int DefenseMatchingScore;
	}
}
