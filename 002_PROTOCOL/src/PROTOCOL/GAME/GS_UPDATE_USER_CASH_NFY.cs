/*
 * Holds a single int cashNum.
 */
namespace PROTOCOL.GAME
{
	public class GS_UPDATE_USER_CASH_NFY
	{
		public int cashNum;
	}
}
