/*
 * Carries one byte byChangeCheck, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RANKING_GET_REQ
	{
		public byte byChangeCheck;
	}
}
