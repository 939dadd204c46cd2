/*
 * Carries one byte, byProgression, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_EVENT_PROGRESSION_SET_NFY
	{
		public byte byProgression;
	}
}
