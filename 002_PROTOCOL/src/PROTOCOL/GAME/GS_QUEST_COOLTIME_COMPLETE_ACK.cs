/*
 * A result code, current cash and two long completion times, siege and pvp.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUEST_COOLTIME_COMPLETE_ACK
	{
		public int Result;
		public int Cash_Cur;
		public long SiegeCompleteTime;
		public long PvpCompleteTime;
	}
}
