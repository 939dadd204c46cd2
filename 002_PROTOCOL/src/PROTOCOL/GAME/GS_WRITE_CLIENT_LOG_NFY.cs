/*
 * Holds a CLIENT_LOG_INFO array preallocated at 10 to match Length(10), and an int num.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_WRITE_CLIENT_LOG_NFY
	{
		[Length(10)]
		public CLIENT_LOG_INFO[] log = new CLIENT_LOG_INFO[10];
		public int num;
	}
}
