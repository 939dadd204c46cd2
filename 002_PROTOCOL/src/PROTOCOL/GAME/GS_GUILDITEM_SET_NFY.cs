/*
 * Holds only an int count; the class carries no guild item entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_GUILDITEM_SET_NFY
	{
		public int i32Cnt;
	}
}
