namespace PROTOCOL
{
	/// <summary>
	/// The 4 bytes before each game packet, both ways: size counts the header too, type is the
	/// ePACKET_ID.
	/// </summary>
	public struct PacketHeader
	{
		public const int SIZE = 4;

		public ushort size;

		public ushort type;
	}
}
