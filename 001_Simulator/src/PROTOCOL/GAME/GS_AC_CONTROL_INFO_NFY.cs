/*
 * Notification packet that carries a single one-byte Type value.
 */
namespace PROTOCOL.GAME
{
	public class GS_AC_CONTROL_INFO_NFY
	{
		public byte Type;
	}
}
