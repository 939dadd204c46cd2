/*
 * Holds a build id plus kind and count arrays, each preallocated at 30 to match Length(30).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_START_REQ
	{
		public long buildID;
		[Length(30)]
		public int[] unitkind = new int[30];
		[Length(30)]
		public int[] unitnum = new int[30];
	}
}
