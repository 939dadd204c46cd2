using System;
using System.IO;
using ValtaNix.Net.Serialization;

namespace PROTOCOL
{
	/// <summary>
	/// Reads one received game packet out of the receive buffer, starting at the index given: the
	/// packet itself, then each record that follows it, one GetPacket call each, in RawSerializer's
	/// layout.
	/// </summary>
	public class NkDeserializePacket
	{
		private MemoryStream m_kStream;
		private int m_iStartIndex;

		public NkDeserializePacket(byte[] btBuffer, int index)
		{
			m_kStream = new MemoryStream(btBuffer, false);
			m_kStream.Position = index;
			m_iStartIndex = index;
		}

		/// <summary>
		/// Bytes read by all GetPacket calls so far.
		/// </summary>
		public int TotalReadByte
		{
			get { return (int)m_kStream.Position - m_iStartIndex; }
		}

		public T GetPacket<T>()
		{
			T packet = (T)Activator.CreateInstance(typeof(T));
			RawSerializer serializer = new RawSerializer(typeof(T), false);
			serializer.Deserialize(ref packet, m_kStream);
			return packet;
		}
	}
}
