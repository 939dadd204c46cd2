namespace PROTOCOL.COMMON
{
	public class ITEM_ORDER_SHEET_INFO
	{
		public int item_kind;
	}
}
