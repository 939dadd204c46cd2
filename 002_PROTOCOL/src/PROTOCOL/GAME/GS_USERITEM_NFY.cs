/*
 * Holds a single int num.
 */
namespace PROTOCOL.GAME
{
	public class GS_USERITEM_NFY
	{
		public int num;
	}
}
