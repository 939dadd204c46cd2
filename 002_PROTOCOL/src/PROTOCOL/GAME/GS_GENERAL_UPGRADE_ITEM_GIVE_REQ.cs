/*
 * Carries one int UnitKind and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_UPGRADE_ITEM_GIVE_REQ
	{
		public int UnitKind;
	}
}
