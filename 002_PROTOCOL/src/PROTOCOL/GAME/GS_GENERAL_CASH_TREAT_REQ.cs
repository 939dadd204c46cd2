/*
 * Pairs a kind with the cash amount to subtract.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_CASH_TREAT_REQ
	{
		public int kind;
		public int cash_subtract;
	}
}
