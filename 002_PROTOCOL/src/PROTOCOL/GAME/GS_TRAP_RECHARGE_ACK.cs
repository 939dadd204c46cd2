/*
 * Holds a result, current cash and rice, and two int arrays tagged Length(30); Result.SUCCESS, the
 * only member, is 0.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_TRAP_RECHARGE_ACK
	{
		public int result;
		public int cash_cur;
		public int rice_cur;
		[Length(30)]
		public int[] buildid;
		[Length(30)]
		public int[] subkind;
		public enum Result
		{
			SUCCESS,
		}
	}
}
