/*
 * Carries one int count, Reinforce_Cnt, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_REINFORCEMENT_GET_ACK
	{
		public int Reinforce_Cnt;
	}
}
