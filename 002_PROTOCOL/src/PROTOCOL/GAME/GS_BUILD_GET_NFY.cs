/*
 * Holds only BuildCnt; the class itself carries no building entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_BUILD_GET_NFY
	{
		public int BuildCnt;
	}
}
