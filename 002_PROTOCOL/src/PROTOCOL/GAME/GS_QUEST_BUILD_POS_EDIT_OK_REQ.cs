/*
 * Holds a quest kind char array and a map ID, then thirteen arrays of building data, each
 * allocated at 250 entries so its size matches its Length(250).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_QUEST_BUILD_POS_EDIT_OK_REQ
	{
		/// <summary>
		/// Here QuestKind is a Length(65) char array, unlike the short QuestKind in the other quest
		/// messages.
		/// </summary>
		[Length(65)]
		public char[] QuestKind;
		public short MapUniq;
		[Length(250)]
		public int[] Kind = new int[250];
		[Length(250)]
		public short[] level = new short[250];
		[Length(250)]
		public short[] CellX = new short[250];
		[Length(250)]
		public short[] CellY = new short[250];
		[Length(250)]
		public short[] HpLevel = new short[250];
		[Length(250)]
		public byte[] Status = new byte[250];
		[Length(250)]
		public byte[] RoofColor = new byte[250];
		[Length(250)]
		public short[] Direction = new short[250];
		[Length(250)]
		public byte[] ALLY = new byte[250];
		/// <summary>
		/// The Info_ arrays differ in width: Info_Count is short while Info_Kind, Info_MaxCount and
		/// Info_Ally are int.
		/// </summary>
		[Length(250)]
		public int[] Info_Kind = new int[250];
		[Length(250)]
		public short[] Info_Count = new short[250];
		[Length(250)]
		public int[] Info_MaxCount = new int[250];
		[Length(250)]
		public int[] Info_Ally = new int[250];
	}
}
