/*
 * A CheatValue char array declared Length(65), int kind, option, count, cost and frame values, a
 * long target UID, and two status ints.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_CHEAT_NFY
	{
		[Length(65)]
		public char[] CheatValue;
		public int CheatKind;
		public int CheatSetOptionIdx;
		public int CheatUseCount;
		public int CostType;
		public int CostValue;
		public int FrameCnt;
		public long TargetUid;
		public int UseSuccess;
		public int Notify;
	}
}
