/*
 * Carries one long, i64OffenserUID, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_DELETE_BATTLE_NFY
	{
		public long i64OffenserUID;
	}
}
