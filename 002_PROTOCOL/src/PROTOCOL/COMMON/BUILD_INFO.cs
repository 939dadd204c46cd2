/*
 * Holds one building's kind, index, grid cell as two shorts, level, sub kind, production start
 * time, status and collect count as plain public fields.
 */
namespace PROTOCOL.COMMON
{
	public class BUILD_INFO
	{
		public int i32BuildKind;
		public long i64IDX;
		public short i16Cell_X;
		public short i16Cell_Y;
		public int i32Level;
		public int i32SubKind;
		public long i64Production_StartTime;
		public uint uiStatus;
		public int i32CollectCnt;
	}
}
