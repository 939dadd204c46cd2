/*
 * A result code, a byte cancel flag, and the UID it concerns.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_JOIN_NFY
	{
		public int i32Result;
		public byte byCancel;
		public long i64UID;
	}
}
