/*
 * Carries one int useCash and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_START_REQ
	{
		public int useCash;
	}
}
