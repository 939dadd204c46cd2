/*
 * Carries one byte castle index, narrower than the short index in the other castle messages.
 */
namespace PROTOCOL.GAME
{
	public class GS_CASTLE_EXTEND_REQ
	{
		public byte CASTLEIDX;
	}
}
