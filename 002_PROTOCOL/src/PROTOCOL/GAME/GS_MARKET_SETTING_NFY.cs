/*
 * Carries one ItemList int array declared Length(100), which is null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_MARKET_SETTING_NFY
	{
		[Length(100)]
		public int[] ItemList;
	}
}
