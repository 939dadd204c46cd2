/*
 * A result code and a cash amount, both int.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUICKMAKECASH_ACK
	{
		public int Result;
		public int Cash;
	}
}
