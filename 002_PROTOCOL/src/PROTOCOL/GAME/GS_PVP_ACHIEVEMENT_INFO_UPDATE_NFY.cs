/*
 * Three ints: Result, Kind and Param.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ACHIEVEMENT_INFO_UPDATE_NFY
	{
		public int Result;
		public int Kind;
		public int Param;
	}
}
