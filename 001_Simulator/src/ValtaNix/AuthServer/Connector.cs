/*
 * Keeps one auth server connection per process in a static instance: Start replaces any earlier
 * instance, Connect resolves the address and opens a TCP socket, requests go out through the
 * Sender, and Update feeds the Receiver. A failed connect leaves the socket null, so Established
 * is false and Update does nothing. The reply timer is shared between the caller and the receive
 * thread, so it is read and written only with Interlocked, and 0 means no reply is awaited.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace ValtaNix.AuthServer
{
	/// <summary>
	/// The client's link to the auth server. Start reads the server's address from the server info
	/// file under the remote root (rows "name, ip, port", tab separated; the row named serverName
	/// is taken), connects, and when threaded runs the receiver on its own thread; otherwise the
	/// owner pumps Update. Replies reach the handler given to Start.
	/// </summary>
	public class Connector
	{
		/// <summary>
		/// SS: sent, SF: send failed, RS: received.
		/// </summary>
		public enum LOGTYPE
		{
			SS,
			SF,
			RS
		}

		public const string SERVERINFO_FILE = "serverinfo.txt";

		/// <summary>
		/// Ten seconds from StartTimeoutCheck until Update reports a receive error.
		/// </summary>
		private const long TIMEOUT_MS = 10000;

		private static Connector _instance = null;

		private string _serverName;
		private AuthServerHandler _handler;
		private Socket _sock = null;
		private Sender _sender;
		private Receiver _receiver;
		private Thread _thread = null;
		private bool _running = false;
		private long _timeoutStart = 0;

		public static Connector Instance
		{
			get { return _instance; }
		}

		public Socket Sock
		{
			get { return _sock; }
		}

		public AuthServerHandler Handle
		{
			get { return _handler; }
		}

		public bool Established
		{
			get { return _sock != null && _sock.Connected; }
		}

		private Connector(string serverName, string serverType, AuthServerHandler handler)
		{
			_serverName = serverName;
			_handler = handler;
			_sender = new Sender(this, serverName, serverType, handler);
			_receiver = new Receiver(this);
		}

		public static void Start(string serverName, string serverType, AuthServerHandler handler, string localRoot, string remoteRoot, bool threaded)
		{
			// The previous instance is stopped first, which ends its thread loop and closes its
			// socket before the new one takes the static slot.
			if (_instance != null)
			{
				_instance.Stop();
			}
			_instance = new Connector(serverName, serverType, handler);
			_instance.Connect(remoteRoot);
			// Without a thread, nothing takes in replies until the owner calls Update.
			if (threaded)
			{
				_instance._running = true;
				_instance._thread = new Thread(_instance.Run);
				// Background, so this thread does not keep the process alive at exit.
				_instance._thread.IsBackground = true;
				_instance._thread.Start();
			}
		}

		private void Connect(string remoteRoot)
		{
			try
			{
				// Any failure here ends in the catch and is logged as SF: a server missing from
				// the list, an unreadable file, a bad port number or a refused connection.
				string[] row = FindServerRow(remoteRoot + "/" + SERVERINFO_FILE, _serverName);
				_sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				// row[1] is the host and row[2] the port, parsed as an int.
				_sock.Connect(row[1], int.Parse(row[2]));
			}
			catch (Exception e)
			{
				WriteLog(LOGTYPE.SF, e.Message);
				_sock = null;
			}
		}

		private static string[] FindServerRow(string url, string serverName)
		{
			Uri uri = new Uri(url);
			string text;
			// A file URI is read from disk; any other URI is fetched over HTTP, blocking until the
			// text arrives.
			if (uri.IsFile)
			{
				text = File.ReadAllText(uri.LocalPath);
			}
			else
			{
				using (HttpClient client = new HttpClient())
				{
					text = client.GetStringAsync(uri).Result;
				}
			}
			foreach (string line in text.Split('\n'))
			{
				// Trim drops a trailing carriage return so the tab split sees clean columns; rows
				// with fewer than three columns are skipped, and the first matching row wins.
				string[] row = line.Trim().Split('\t');
				if (row.Length >= 3 && row[0] == serverName)
				{
					return row;
				}
			}
			throw new InvalidDataException(serverName + " is not in " + url);
		}

		private void Run()
		{
			// Loops until Stop clears _running, pausing about a millisecond between passes.
			while (_running)
			{
				Update();
				Thread.Sleep(1);
			}
		}

		/// <summary>
		/// Takes in what has arrived and reports a reply that is overdue as a receive error.
		/// </summary>
		public void Update()
		{
			if (!Established)
			{
				return;
			}
			_receiver.Recv();
			long started = Interlocked.Read(ref _timeoutStart);
			// 0 means no timer is running. Once more than 10000 ms have passed since
			// StartTimeoutCheck, the timer is cleared before the handler is told, so each wait is
			// reported only once.
			if (started != 0 && Environment.TickCount64 - started > TIMEOUT_MS)
			{
				StopTimeoutCheck();
				_handler.Occur_PacketError(PROTOCOL.PACKETERRORTYPE.RECVERR);
			}
		}

		public bool Poll(SelectMode mode, int microSeconds)
		{
			// Returns false when there is no socket.
			return _sock != null && _sock.Poll(microSeconds, mode);
		}

		public void StartTimeoutCheck()
		{
			Interlocked.Exchange(ref _timeoutStart, Environment.TickCount64);
		}

		public void StopTimeoutCheck()
		{
			Interlocked.Exchange(ref _timeoutStart, 0);
		}

		public void WriteLog(LOGTYPE type, string message)
		{
			// Prints lines such as "[serverName] SF message".
			Console.WriteLine("[{0}] {1} {2}", _serverName, type, message);
		}

		/// <summary>
		/// Clearing _running ends the thread's loop at its next check; after the close, Established
		/// is false.
		/// </summary>
		private void Stop()
		{
			_running = false;
			if (_sock != null)
			{
				_sock.Close();
				_sock = null;
			}
		}

		/// <summary>
		/// Each request method below hands its arguments straight to the Sender.
		/// </summary>
		public void WebViewCheckGet()
		{
			_sender.send_SU_Board_PGList_REQ();
		}

		public void Auto_Login(string authkey, long userSN, int clientVersion, string extraDataSection, string extraDataColumn)
		{
			_sender.send_SU_Auto_Login_REQ(authkey, userSN, clientVersion, extraDataSection, extraDataColumn);
		}

		public void Manual_Login(string userID, string pw, int authPlatform, int platform, string deviceID, int clientVersion, string extraDataSection, string extraDataColumn)
		{
			_sender.send_SU_Manual_Login_REQ(userID, pw, authPlatform, platform, deviceID, clientVersion, extraDataSection, extraDataColumn);
		}

		public void ServerInfo(long userSN)
		{
			_sender.send_SU_SERVERINFO_REQ(userSN);
		}

		public void Push_Terms_Set(string deviceID)
		{
			_sender.Send_SU_Push_Terms_NFY(deviceID);
		}

		public void PushTokenSet(long userSN, string hashID, string pushToken)
		{
			_sender.send_SU_PushToken_Set_REQ(userSN, hashID, pushToken);
		}

		public void OTP_AuthKey(string id, long userSN, int authPlatform, string worldType, PROTOCOL.OTP_EXTRATYPE extraType)
		{
			_sender.send_SU_OTP_Auth_Set_REQ(id, userSN, authPlatform, worldType, extraType);
		}

		public void OTP_RegionSchool(long userSN, string nickName, int schoolID, int authLevel, int worldID)
		{
			_sender.send_SU_OTP_Region_School_Set_REQ(userSN, nickName, schoolID, authLevel, worldID);
		}

		public void Member_LoginInfo_Change(long userSN, string id, string pw, int authPlatform)
		{
			_sender.send_SU_Member_Login_info_Change_REQ(userSN, id, pw, authPlatform);
		}

		/// <summary>
		/// Tells the server the client is done, then closes the link.
		/// </summary>
		public void AuthEnd()
		{
			// The end notice is sent before Stop, because Stop closes the socket.
			_sender.send_SU_Auth_End_NFY();
			Stop();
		}
	}
}
