/*
 * Holds only an int count; the class carries no ranking entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIENDRANKING_ACK
	{
		public int count;
	}
}
