/*
 * Holds a mode and two unit arrays of declared length 30, left null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_AUTO_MAKE_UNIT_INFO_NFY
	{
		[Length(30)]
		public int[] unitkind;
		[Length(30)]
		public int[] unitnum;
		public int mode;
	}
}
