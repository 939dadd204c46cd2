/*
 * Carries one byte Type and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_GM_CHOGI_DEL_SET_NFY
	{
		public byte Type;
	}
}
