/*
 * Carries only a byte cancel flag, with no other payload.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_RANKINGBATTLE_ACK
	{
		public byte byCancel;
	}
}
