/*
 * Holds four single-byte values, two for sending and two for receiving.
 */
namespace PROTOCOL.GAME
{
	public class GS_ENCRYPTKEY_NFY
	{
		public byte ui8Key1_send;
		public byte ui8Key2_send;
		public byte ui8Key1_recv;
		public byte ui8Key2_recv;
	}
}
