/*
 * A result code, a completion byte and the tutorial kind.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_TUTORIAL_COMPLETE_SET_ACK
	{
		public int i32Result;
		public byte byIsComplete;
		public int i32TutoKind;
	}
}
