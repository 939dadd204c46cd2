using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_AUTO_MAKE_UNIT_INFO_NFY
	{
		[Length(10)]
		public int[] unitkind;
		[Length(10)]
		public int[] unitnum;
		public int mode;
	}
}
