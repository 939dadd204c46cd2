/*
 * Carries one byte state, the same layout as GS_SIEGEGUILDBATTLE_SET_NFY.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_STATE_INCREASE_NFY
	{
		public byte byState;
	}
}
