/*
 * Pairs a unit kind with a unit level as two plain ints.
 */
namespace PROTOCOL.COMMON
{
	public class DISPOSABLE_UNIT_INFO
	{
		public int unitKind;
		public int unitLevel;
	}
}
