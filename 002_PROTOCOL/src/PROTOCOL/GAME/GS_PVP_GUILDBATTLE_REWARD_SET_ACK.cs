/*
 * A result code, the exploit just rewarded, and the total exploit afterwards.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_REWARD_SET_ACK
	{
		public int i32Result;
		public int i32RewardExploit;
		public int i32TotalExploit;
	}
}
