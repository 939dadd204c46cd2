/*
 * Names a building by long Idx along with its int BuildKind.
 */
namespace PROTOCOL.GAME
{
	public class GS_BUILD_DESTROY_REQ
	{
		public long Idx;
		public int BuildKind;
	}
}
