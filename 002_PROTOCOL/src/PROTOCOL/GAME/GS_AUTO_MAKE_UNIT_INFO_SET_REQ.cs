using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_AUTO_MAKE_UNIT_INFO_SET_REQ
	{
		[Length(10)]
		public int[] unitkind = new int[10];
		[Length(10)]
		public int[] unitnum = new int[10];
	}
}
