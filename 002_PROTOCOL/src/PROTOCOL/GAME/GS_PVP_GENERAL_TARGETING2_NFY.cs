/*
 * Batches a Length(10) GENERAL_TARGET array, which starts null, with one server frame.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_GENERAL_TARGETING2_NFY
	{
		[Length(10)]
		public GENERAL_TARGET[] general_targeting;
		public int i32SrvFrame;
	}
}
