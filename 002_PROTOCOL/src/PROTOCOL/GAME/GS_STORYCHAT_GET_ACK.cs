/*
 * Holds a count, a page number and a one-byte tab type.
 */
namespace PROTOCOL.GAME
{
	public class GS_STORYCHAT_GET_ACK
	{
		public int Cnt;
		public int Page;
		public byte TabType;
	}
}
