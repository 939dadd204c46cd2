/*
 * Requests extra data by section and column, each sized 65 like LENGTH_SECTION and LENGTH_COLUMN.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_EXTRA_DATA_REQ
	{
		[Length(65)]
		public string section;

		[Length(65)]
		public string column;
	}
}
