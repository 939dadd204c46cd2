/*
 * Holds map id, score, rice, tree, guard time, a Length(21) owner nickname, owner UID and ranking
 * group, plus building, unit, camp, beacon and work counts.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_TERRITORY_VISIT_ACK
	{
		public short MapUniq;
		public int Score;
		public int Rice;
		public int Tree;
		public int GuardTime;
		[Length(21)]
		public char[] NickName;
		public int RankingGroupKind;
		public long OwnerUID;
		public int BuildCnt;
		public int UnitCnt;
		public int CampUnitDataCnt;
		public int CampGeneralDataCnt;
		public int beaconUnitCnt;
		public int workCnt;
	}
}
