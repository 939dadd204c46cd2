/*
 * Returns a found defense target: UID, map ID, random seed, rice and bonus gold, lose and win
 * scores, group kind, palace level, several data counts, a result, a map hash, balance, foot
 * control and matching scores for both attacker and defender, and a rice total for the search
 * owner.
 */
namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_TARGET_SEARCH_ACK
	{
		public long DefenseUID;
		public short MapUniq;
		public int RandSeed;
		public int Rice;
		public int Treasurechest_Bonus_Gold;
		public int LoseSocre;
		public int WinSocre;
		public int rankinggroupkind;
		public int DefensePalaceLevel;
		public int BuildCnt;
		public int BeaconUnitCnt_Defender;
		public int BeaconUnitCnt_Attacker;
		public int CampUnitDataCnt;
		public int CampGeneralDataCnt;
		public int ItemNum;
		public int UnitCnt;
		public int Result;
		public int MapHash;
		public int AttackBalanceScore;
		public int AttackFootControlPoint;
		public int AttackerMatchingScore;
		public int DefenseBalanceScore;
		public int DefenseFootControlPoint;
		public int DefenseMatchingScore;
		public int SearchOwnerCostSub_TotalRice;
	}
}
