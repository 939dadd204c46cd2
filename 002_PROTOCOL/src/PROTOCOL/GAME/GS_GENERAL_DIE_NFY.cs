/*
 * Carries one int DieKind and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_DIE_NFY
	{
		public int DieKind;
	}
}
