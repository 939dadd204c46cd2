/*
 * Rice and tree taken, completion and destroy rate, then general kind and HP arrays already
 * allocated at ten entries each.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_QUEST_BATTLE_RESULT_SET_REQ
	{
		public int TakeRice;
		public int TakeTree;
		public int Complete;
		public int BuildingDestroyRate;
		[Length(10)]
		public int[] UsedGeneralKind = new int[10];
		[Length(10)]
		public float[] UsedGeneralHP = new float[10];
	}
}
