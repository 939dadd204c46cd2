/*
 * Returns result, target slots of declared length 7 left null, conquest state, finish time, step
 * and cash, using the same target array shape as GS_ALL_OBJLIST_NFY.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_START_ACK
	{
		public int result;
		[Length(7)]
		public CONQUEST_TARGET_INFO[] conquest_target_info;
		public GameDef.eCONQUEST_STATE state;
		public long finishTime;
		public int step;
		public int cash;
	}
}
