using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_QUEST_BUILD_POS_EDIT_OK_REQ
	{
		[Length(65)]
		public char[] QuestKind;
		public short MapUniq;
		[Length(10)]
		public int[] Kind = new int[10];
		[Length(10)]
		public short[] level = new short[10];
		[Length(10)]
		public short[] CellX = new short[10];
		[Length(10)]
		public short[] CellY = new short[10];
		[Length(10)]
		public short[] HpLevel = new short[10];
		[Length(10)]
		public byte[] Status = new byte[10];
		[Length(10)]
		public byte[] RoofColor = new byte[10];
		[Length(10)]
		public short[] Direction = new short[10];
		[Length(10)]
		public byte[] ALLY = new byte[10];
		[Length(10)]
		public int[] Info_Kind = new int[10];
		[Length(10)]
		public short[] Info_Count = new short[10];
		[Length(10)]
		public int[] Info_MaxCount = new int[10];
		[Length(10)]
		public int[] Info_Ally = new int[10];
	}
}
