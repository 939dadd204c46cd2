/*
 * Holds only an int Count; the class carries no billing entries itself.
 */
namespace PROTOCOL.GAME
{
	public class GS_BILLING_INFO_NFY
	{
		public int Count;
	}
}
