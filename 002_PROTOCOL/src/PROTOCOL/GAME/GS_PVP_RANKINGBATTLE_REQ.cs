/*
 * Cancel flag, battle type, general, search type and tutorial flag; all bytes except
 * SelectGeneral.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_RANKINGBATTLE_REQ
	{
		public byte byCancel;
		public byte byBattleType;
		public int SelectGeneral;
		public byte bySearchType;
		public byte byIsTutorial;
	}
}
