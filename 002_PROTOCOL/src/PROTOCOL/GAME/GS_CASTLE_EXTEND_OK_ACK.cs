/*
 * Returns a result, added buildings in five arrays and deleted building indices in one, each of
 * declared length 15 and null until assigned, plus a rice total and an action flag.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CASTLE_EXTEND_OK_ACK
	{
		public int Result;
		/// <summary>
		/// Entries are int, so each index here is limited to the 32-bit range.
		/// </summary>
		[Length(15)]
		public int[] i64AddBuildingIDX;
		[Length(15)]
		public int[] i32AddBuildingKind;
		[Length(15)]
		public short[] i16AddBuildingCell_X;
		[Length(15)]
		public short[] i16AddBuildingCell_Y;
		[Length(15)]
		public short[] i16AddBuildingLevel;
		[Length(15)]
		public int[] i64DeleteBuildingIDX;
		public int TotalRiceCnt;
		public int ActionFlag;
	}
}
