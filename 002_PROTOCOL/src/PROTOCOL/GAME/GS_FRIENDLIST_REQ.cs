/*
 * Carries one int Type and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIENDLIST_REQ
	{
		public int Type;
	}
}
