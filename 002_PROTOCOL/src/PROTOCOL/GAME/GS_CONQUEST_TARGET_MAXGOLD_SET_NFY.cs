/*
 * Pairs a max gold amount with the target UID it applies to.
 */
namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_TARGET_MAXGOLD_SET_NFY
	{
		public int i32MaxGold;
		public long i64TargetUID;
	}
}
