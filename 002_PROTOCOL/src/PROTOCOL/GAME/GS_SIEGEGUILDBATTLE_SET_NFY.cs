/*
 * Carries one byte state, byState, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_SET_NFY
	{
		public byte byState;
	}
}
