/*
 * Pairs a user UID with a one-byte flag, byIsFreeWin.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY
	{
		public long i64UID;
		public byte byIsFreeWin;
	}
}
