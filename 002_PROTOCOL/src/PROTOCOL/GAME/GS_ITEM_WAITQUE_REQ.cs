/*
 * Type and ITEMKIND are ints, while Cnt is a short, so it tops out at 32767.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_WAITQUE_REQ
	{
		public int Type;
		public int ITEMKIND;
		public short Cnt;
	}
}
