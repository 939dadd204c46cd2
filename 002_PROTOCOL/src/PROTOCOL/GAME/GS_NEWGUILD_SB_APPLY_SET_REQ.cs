/*
 * Carries one byte byIsSiegeBattleApply, zero by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_SB_APPLY_SET_REQ
	{
		public byte byIsSiegeBattleApply;
	}
}
