/*
 * Five int values and one long value, all of them zero until assigned.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_PURCHASE_INFO_SET_NFY
	{
		public int i32ItemType;
		public int i32ItemUpdateValue;
		public int i32ItemValue;
		public int i32VipExp;
		public int i32CashKind;
		public long i64GoodsExpireDate;
	}
}
