/*
 * An int ScenePos and a bool IsFirstMove, which is false by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_MOVE_SCENE_POS_NFY
	{
		public int ScenePos;
		public bool IsFirstMove;
	}
}
