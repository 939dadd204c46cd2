/*
 * Carries only an int info count, with no entries alongside.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_TUTORIAL_INFO_NFY
	{
		public int i32InfoCount;
	}
}
