/*
 * Carries a single int type and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_ATTENDANCE_SET_REQ
	{
		public int type;
	}
}
