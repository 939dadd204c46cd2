/*
 * Carries one int GeneralKind and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_BUY_REQ
	{
		public int GeneralKind;
	}
}
