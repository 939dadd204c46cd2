/*
 * A result code, a byte cancel flag and the selected general number.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_USERJOIN_ACK
	{
		public int i32Result;
		public byte byCancel;
		public int i32SelectGeneral;
	}
}
