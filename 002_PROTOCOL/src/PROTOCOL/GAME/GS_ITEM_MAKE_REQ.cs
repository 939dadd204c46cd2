/*
 * Carries three int item values and two bool flags, both false by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_MAKE_REQ
	{
		public int Make_ItemKind;
		public int Make_ItemLevel;
		public int Make_ItemGroupNum;
		public bool isSecret;
		public bool isFree;
	}
}
