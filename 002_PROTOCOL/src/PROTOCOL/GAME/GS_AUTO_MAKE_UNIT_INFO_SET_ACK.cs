/*
 * Returns an int result and two unit arrays of declared length 30.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_AUTO_MAKE_UNIT_INFO_SET_ACK
	{
		public int result;
		[Length(30)]
		public int[] unitkind;
		[Length(30)]
		public int[] unitnum;
		/// <summary>
		/// SUCCESS is 0, the first member with no explicit value; result is a plain int, not this
		/// enum.
		/// </summary>
		public enum Result
		{
			SUCCESS,
		}
	}
}
