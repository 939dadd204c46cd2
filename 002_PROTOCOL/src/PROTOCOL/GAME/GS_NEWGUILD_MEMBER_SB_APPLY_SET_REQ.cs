/*
 * A long UID and a byte apply flag whose values run from 0 to 255.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ
	{
		public long i64UID;
		public byte byIsSiegeBattleApply;
	}
}
