/*
 * Pairs unit kind and level, the same fields as DISPOSABLE_UNIT_INFO.
 */
namespace PROTOCOL.GAME
{
	public class GS_GM_DISPOSABLE_UNIT_SET_REQ
	{
		public int unitKind;
		public int unitLevel;
	}
}
