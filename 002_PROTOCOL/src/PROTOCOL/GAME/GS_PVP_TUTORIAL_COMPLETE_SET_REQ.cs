/*
 * A tutorial kind and a one-byte completion flag.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_TUTORIAL_COMPLETE_SET_REQ
	{
		public int i32TutoKind;
		public byte byIsComplete;
	}
}
