/*
 * Carries one byte flag and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_INVITE_SET_NFY
	{
		public byte flag;
	}
}
