/// <summary>
/// The scene a client moves to (ScenePos of GS_MOVE_SCENE_POS_NFY): 2 is the PvP, as the mode
/// selection sends it.
/// </summary>
public enum eCHANNEL_KIND
{
	CK_PVP = 2,
}
