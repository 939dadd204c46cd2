/*
 * Carries one int item index, which is zero on a new instance.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_PURCHASE_INFO_GET_REQ
	{
		public int i32ItemIdx;
	}
}
