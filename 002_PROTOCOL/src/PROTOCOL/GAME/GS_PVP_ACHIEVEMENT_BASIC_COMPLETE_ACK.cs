/*
 * A result, a cash amount, a bool IsComplete and an int Kind.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_ACK
	{
		public int Result;
		public int Cash;
		public bool IsComplete;
		public int Kind;
	}
}
