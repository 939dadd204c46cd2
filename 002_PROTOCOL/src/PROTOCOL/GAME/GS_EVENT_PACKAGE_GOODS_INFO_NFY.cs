/*
 * Holds only an int Count; the class carries no goods entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_EVENT_PACKAGE_GOODS_INFO_NFY
	{
		public int Count;
	}
}
