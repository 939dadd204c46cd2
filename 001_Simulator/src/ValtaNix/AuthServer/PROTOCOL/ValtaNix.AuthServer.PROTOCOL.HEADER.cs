namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// The Constants.HEADER_SIZE (5) bytes before each auth packet: Size counts the header too,
	/// Command is a COMMAND value, and the fifth byte is sent as 0.
	/// </summary>
	public struct HEADER
	{
		public ushort Size;

		public ushort Command;

		public byte Reserved;

		public HEADER(ushort size, ushort command)
		{
			Size = size;
			Command = command;
			Reserved = 0;
		}
	}
}
