/*
 * Returns result, cash, completion time, required item count and kind, a byte state and the unit
 * kind.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_UPGRADE_WAIT_TIME_COMPLETE_ACK
	{
		public int Result;
		public int Cash;
		public long CompleteTime;
		public int ReqItemCount;
		public int ReqItemKind;
		public byte State;
		public int UnitKind;
	}
}
