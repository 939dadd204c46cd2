/*
 * Holds one byte, byTerritoryChangeKind, so its range is 0 to 255.
 */
namespace PROTOCOL.GAME
{
	public class GS_TERRITORY_CHANGE_SET_NFY
	{
		public byte byTerritoryChangeKind;
	}
}
