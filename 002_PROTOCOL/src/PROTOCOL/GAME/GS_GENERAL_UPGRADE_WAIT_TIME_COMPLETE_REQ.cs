/*
 * Carries one int UnitKind and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_UPGRADE_WAIT_TIME_COMPLETE_REQ
	{
		public int UnitKind;
	}
}
