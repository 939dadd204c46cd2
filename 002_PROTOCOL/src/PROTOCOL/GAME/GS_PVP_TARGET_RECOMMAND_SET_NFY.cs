/*
 * A result code, target UID, and three best-point ints for teamwork, tactics and enemy.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_TARGET_RECOMMAND_SET_NFY
	{
		public int i32Result;
		public long i64TargetUID;
		public int i32BestTeamWorkPoint;
		public int i32BestTacticsPoint;
		public int i32BestEnemyPoint;
	}
}
