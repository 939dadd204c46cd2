/*
 * Reports the same wait fields as the completion reply, minus cash.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_UPGRADE_WAIT_TIME_SET_NFY
	{
		public int Result;
		public long CompleteTime;
		public int ReqItemCount;
		public int ReqItemKind;
		public byte State;
		public int UnitKind;
	}
}
