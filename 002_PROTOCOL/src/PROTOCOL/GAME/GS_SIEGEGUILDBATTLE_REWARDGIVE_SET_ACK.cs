/*
 * A result code plus gold change and gold reward amounts.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK
	{
		public int i32Result;
		public int i32Gold_Change;
		public int i32Gold_Reward;
	}
}
