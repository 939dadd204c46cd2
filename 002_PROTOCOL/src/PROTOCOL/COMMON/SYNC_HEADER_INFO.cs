/*
 * Wraps a single int header ID, with no other state.
 */
namespace PROTOCOL.COMMON
{
	public class SYNC_HEADER_INFO
	{
		public int i32HeaderID;
	}
}
