/*
 * Carries one byte byIsSiegeBattleApply, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_SB_APPLY_SET_ACK
	{
		public byte byIsSiegeBattleApply;
	}
}
