using System;
using System.IO;
using System.Net.Sockets;
using ValtaNix.Net.Serialization;
using PROTOCOL.GAME.ID;

namespace PROTOCOL
{
	/// <summary>
	/// Sends game packets on BaseNet_Game's socket: a PacketHeader, then the packet in
	/// RawSerializer's layout. While sending is blocked (auto relogin in progress) packets are
	/// dropped. The keys from GS_ENCRYPTKEY_NFY are kept as given.
	/// </summary>
	public class SendPacket
	{
		private static SendPacket s_kInstance = new SendPacket();

		private byte m_btEncryptKey1;
		private byte m_btEncryptKey2;
		private bool m_bEncrypt;
		private bool m_bBlockSendPacket = false;

		public static SendPacket GetInstance()
		{
			return s_kInstance;
		}

		public void SetEncryptKey(byte key1, byte key2, bool encrypt)
		{
			m_btEncryptKey1 = key1;
			m_btEncryptKey2 = key2;
			m_bEncrypt = encrypt;
		}

		public void SetBlockSendPacket(bool block)
		{
			m_bBlockSendPacket = block;
		}

		public void SendObject(ePACKET_ID id, object packet)
		{
			SendObject((int)id, packet);
		}

		public void SendObject(int id, object packet)
		{
			Socket socket = BaseNet_Game.GetInstance().GetSocket();
			if (m_bBlockSendPacket || socket == null)
			{
				return;
			}
			MemoryStream stream = new MemoryStream();
			stream.Position = PacketHeader.SIZE;
			int size;
			new RawSerializer(packet.GetType(), false).Serialize(packet, stream, out size);
			PacketHeader header = new PacketHeader();
			header.size = (ushort)(PacketHeader.SIZE + size);
			header.type = (ushort)id;
			stream.Position = 0;
			new RawSerializer(typeof(PacketHeader), false).Serialize(header, stream, out size);
			try
			{
				socket.Send(stream.GetBuffer(), header.size, SocketFlags.None);
			}
			catch (SocketException)
			{
				BaseNet_Game.GetInstance().Disconnect();
			}
		}
	}
}
