/*
 * i32UnitKind and i16Rate arrays, both declared Length(20) and left null until assigned, plus a
 * general kind, a server frame and a user ID.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_CAMPUNITPLAN_NFY
	{
		[Length(20)]
		public int[] i32UnitKind;
		[Length(20)]
		public short[] i16Rate;
		public int i32GeneralKind;
		public int i32SrvFrame;
		public long i64UserID;
	}
}
