namespace PROTOCOL.GAME
{
	public class GS_GENERAL_UPGRADE_WAIT_TIME_COMPLETE_ACK
	{
		public int Result;
		public int Cash;
		public int CompleteTime;
		public int ReqItemCount;
		public int ReqItemKind;
		public int State;
		public int UnitKind;
	}
}
