/*
 * A player count type byte, a selected general and that general's nation byte.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_QUICKSTART_REQ
	{
		public byte byPlayerCountType;
		public int i32SelectGeneral;
		public byte bySelectGeneral_Nation;
	}
}
