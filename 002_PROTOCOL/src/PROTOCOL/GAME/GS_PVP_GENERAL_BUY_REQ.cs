/*
 * Holds an int kind and a one-byte type selector.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GENERAL_BUY_REQ
	{
		public int i32Kind;
		public byte byType;
	}
}
