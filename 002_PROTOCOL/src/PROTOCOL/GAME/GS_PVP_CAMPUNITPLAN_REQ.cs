/*
 * User and room IDs and a general kind. Unlike GS_PVP_CAMPUNITPLAN_NFY, both Length(20) arrays are
 * allocated on construction and start zero-filled.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_CAMPUNITPLAN_REQ
	{
		public long i64UserID;
		public int i32RoomID;
		public int i32GeneralKind;
		[Length(20)]
		public int[] i32UnitKind = new int[20];
		[Length(20)]
		public short[] i16Rate = new short[20];
	}
}
