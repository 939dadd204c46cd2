using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_START_REQ
	{
		public long buildID;
		[Length(10)]
		public int[] unitkind = new int[10];
		[Length(10)]
		public int[] unitnum = new int[10];
	}
}
