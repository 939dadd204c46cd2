/*
 * Holds only an int Count; the class carries no event entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_EVENTINFO_NFY
	{
		public int Count;
	}
}
