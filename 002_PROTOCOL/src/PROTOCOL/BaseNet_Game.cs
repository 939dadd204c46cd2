using System;
using System.IO;
using System.Net.Sockets;
using ValtaNix.Net.Serialization;

namespace PROTOCOL
{
	/// <summary>
	/// The TCP link to the game server. Update, once a frame, takes in what has arrived and hands
	/// each whole packet (PacketHeader, then body) to the receive function given, the game's
	/// NrReceiveGame.Receive_GamePacket. When the server closes the link the socket is dropped, so
	/// GetSocket returns null. The keys from GS_ENCRYPTKEY_NFY are kept as given.
	/// </summary>
	public class BaseNet_Game
	{
		private static BaseNet_Game s_kInstance = new BaseNet_Game();

		private Socket m_kSocket = null;
		private string m_strIP = string.Empty;
		private int m_iPort = 0;
		private byte[] m_btRecvBuffer = new byte[0x20000];
		private int m_iRecvSize = 0;
		private byte m_btDecryptKey1;
		private byte m_btDecryptKey2;
		private bool m_bDecrypt;

		public static BaseNet_Game GetInstance()
		{
			return s_kInstance;
		}

		public bool ConnectGameServer(string ip, int port)
		{
			m_strIP = ip;
			m_iPort = port;
			return ReConnectServer();
		}

		/// <summary>
		/// Connects again to the address of the last ConnectGameServer.
		/// </summary>
		public bool ReConnectServer()
		{
			Disconnect();
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				socket.Connect(m_strIP, m_iPort);
			}
			catch (Exception)
			{
				socket.Close();
				return false;
			}
			socket.NoDelay = true;
			m_kSocket = socket;
			return true;
		}

		public Socket GetSocket()
		{
			return m_kSocket;
		}

		public void SetDecryptKey(byte key1, byte key2, bool decrypt)
		{
			m_btDecryptKey1 = key1;
			m_btDecryptKey2 = key2;
			m_bDecrypt = decrypt;
		}

		public void Disconnect()
		{
			if (m_kSocket != null)
			{
				m_kSocket.Close();
				m_kSocket = null;
			}
			m_iRecvSize = 0;
		}

		/// <summary>
		/// Leaves the game server; ReConnectServer has no address to go back to afterwards.
		/// </summary>
		public void Quit()
		{
			Disconnect();
			m_strIP = string.Empty;
			m_iPort = 0;
		}

		public void QuitProcess()
		{
			Quit();
		}

		public void Update(Func<byte[], int, PacketHeader, int> receive)
		{
			if (m_kSocket == null)
			{
				return;
			}
			try
			{
				Dispatch(receive);
				while (m_kSocket != null && m_kSocket.Available > 0)
				{
					m_iRecvSize += m_kSocket.Receive(m_btRecvBuffer, m_iRecvSize, m_btRecvBuffer.Length - m_iRecvSize, SocketFlags.None);
					Dispatch(receive);
				}
				if (m_kSocket != null && m_kSocket.Poll(0, SelectMode.SelectRead) && m_kSocket.Available == 0)
				{
					Disconnect();
				}
			}
			catch (SocketException)
			{
				Disconnect();
			}
		}

		private void Dispatch(Func<byte[], int, PacketHeader, int> receive)
		{
			RawSerializer serializer = new RawSerializer(typeof(PacketHeader), false);
			while (m_iRecvSize >= PacketHeader.SIZE)
			{
				PacketHeader header = new PacketHeader();
				serializer.Deserialize(ref header, new MemoryStream(m_btRecvBuffer, 0, PacketHeader.SIZE));
				if (m_iRecvSize < header.size)
				{
					break;
				}
				// Each packet gets its own bytes and leaves the buffer before its handler runs: a
				// handler may keep its reader for later (the battle packet the battle stage reads
				// once it loads), and one that fails holds up none after it.
				byte[] packet = new byte[header.size];
				Buffer.BlockCopy(m_btRecvBuffer, 0, packet, 0, header.size);
				m_iRecvSize -= header.size;
				Buffer.BlockCopy(m_btRecvBuffer, header.size, m_btRecvBuffer, 0, m_iRecvSize);
				receive(packet, PacketHeader.SIZE, header);
			}
		}
	}
}
