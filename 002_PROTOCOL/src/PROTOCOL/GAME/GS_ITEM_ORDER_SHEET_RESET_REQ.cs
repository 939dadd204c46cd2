/*
 * A single bool, SecretMarket, which stays false unless the sender sets it.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_ORDER_SHEET_RESET_REQ
	{
		public bool SecretMarket;
	}
}
