/*
 * A long target UID and five ints: frame, set kind, option index, info kind and use count.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_CHEAT_REQ
	{
		public long TargetUid;
		public int FrameCnt;
		public int CheatSetKind;
		public int CheatSestOptionIdx;
		public int CheatInfoKind;
		public int CheatUseCount;
	}
}
