/*
 * Pairs a season code with a grade, both plain ints with no other state.
 */
namespace PROTOCOL.COMMON
{
	public class PVP_SEASON_INFO
	{
		public int i32SeasonCode;
		public int i32Grade;
	}
}
