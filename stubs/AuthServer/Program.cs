// Stand-in for the auth server (outside the project). Listens on the AuthServer row of the
// server info file and answers the board list, manual and auto login, and the server info with
// one world and one server row: the GameServer row of the same file. Accounts and worlds come
// from authdata.txt (an account's row: id, password, userSN, last world and, for a game master,
// its master level). For an account's userSN it also answers the web pages' one-time keys, the
// region school (kept for the account), the push token (kept) and the change of an account's id
// and password (kept while it runs, so the next login takes the new ones; result 0, or
// 1 for an unknown account, 2 for an id that another account has). Frames and packets are the project's own (HEADER, RawSerializer, from Game).
// usage: AuthServer [serverinfo.txt] [authdata.txt]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ValtaNix.AuthServer.PROTOCOL;
using ValtaNix.Net.Serialization;

static class Program
{
	private static Dictionary<string, string[]> servers;
	private static Dictionary<string, List<string[]>> data;
	private static Dictionary<string, string[]> issuedKeys = new Dictionary<string, string[]>();

	private static void Main(string[] args)
	{
		servers = ReadRows(args.Length > 0 ? args[0] : "stubs/HttpServer/patch/serverinfo.txt")[string.Empty].ToDictionary();
		data = ReadRows(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "authdata.txt"));
		foreach (string[] account in data["Account"])
		{
			account[1] = Sha1(account[1]);
		}
		string[] self = servers["AuthServer"];
		TcpListener listener = new TcpListener(IPAddress.Parse(self[1]), int.Parse(self[2]));
		listener.Start();
		Console.WriteLine("AuthServer listening on {0}:{1}", self[1], self[2]);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			// A client that drops its link ends its session, not the server.
			new Thread(() => { try { Serve(client); } catch (IOException) { } }) { IsBackground = true }.Start();
		}
	}

	private static Dictionary<string, string[]> ToDictionary(this List<string[]> rows)
	{
		Dictionary<string, string[]> byName = new Dictionary<string, string[]>();
		foreach (string[] row in rows)
		{
			byName[row[0]] = row;
		}
		return byName;
	}

	/// <summary>
	/// Tab-separated rows, grouped under the last "[Section]" line ("" before any).
	/// </summary>
	private static Dictionary<string, List<string[]>> ReadRows(string path)
	{
		Dictionary<string, List<string[]>> sections = new Dictionary<string, List<string[]>>();
		string section = string.Empty;
		sections[section] = new List<string[]>();
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.Trim();
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				section = line.Substring(1, line.Length - 2);
				sections[section] = new List<string[]>();
			}
			else if (line.Length > 0)
			{
				sections[section].Add(line.Split('\t'));
			}
		}
		return sections;
	}

	private static T Read<T>(byte[] body)
	{
		T packet = default(T);
		new RawSerializer(typeof(T), false).Deserialize(ref packet, new MemoryStream(body));
		return packet;
	}

	private static void Send(Stream stream, COMMAND command, object packet)
	{
		MemoryStream frame = new MemoryStream();
		frame.Position = Constants.HEADER_SIZE;
		int size;
		new RawSerializer(packet.GetType(), false).Serialize(packet, frame, out size);
		frame.Position = 0;
		new RawSerializer(typeof(HEADER), false).Serialize(new HEADER((ushort)frame.Length, (ushort)command), frame, out size);
		stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
		Console.WriteLine("AuthServer sent {0}", command);
	}

	private static void Serve(TcpClient client)
	{
		using (client)
		{
			NetworkStream stream = client.GetStream();
			while (true)
			{
				byte[] head = new byte[Constants.HEADER_SIZE];
				if (stream.ReadAtLeast(head, head.Length, false) < head.Length)
				{
					return;
				}
				HEADER header = Read<HEADER>(head);
				byte[] body = new byte[header.Size - Constants.HEADER_SIZE];
				if (stream.ReadAtLeast(body, body.Length, false) < body.Length)
				{
					return;
				}
				COMMAND command = (COMMAND)header.Command;
				Console.WriteLine("AuthServer received {0}", command);
				switch (command)
				{
				case COMMAND.SU_Board_PGList_REQ:
					SU_Board_PGList_ACK board = new SU_Board_PGList_ACK();
					board.result = true;
					Send(stream, COMMAND.SU_Board_PGList_ACK, board);
					break;
				case COMMAND.SU_MANUAL_LOGIN_REQ:
					SU_MANUAL_LOGIN_REQ manual = Read<SU_MANUAL_LOGIN_REQ>(body);
					Send(stream, COMMAND.SU_LOGIN_ACK, Login(FindAccount(manual.userID, manual.pwd)));
					break;
				case COMMAND.SU_AUTO_LOGIN_REQ:
					SU_AUTO_LOGIN_REQ auto = Read<SU_AUTO_LOGIN_REQ>(body);
					string[] account;
					lock (issuedKeys)
					{
						issuedKeys.TryGetValue(auto.authkey, out account);
					}
					Send(stream, COMMAND.SU_LOGIN_ACK, Login((account != null && long.Parse(account[2]) == auto.userSN) ? account : null));
					break;
				case COMMAND.SU_SERVERINFO_REQ:
					Send(stream, COMMAND.SU_SERVERINFO_ACK, ServerInfo());
					break;
				case COMMAND.SU_OTP_Auth_Set_REQ:
				case COMMAND.SU_OTP_Region_School_Set_REQ:
				case COMMAND.SU_PushToken_Set_REQ:
				case COMMAND.SU_Member_Login_info_Change_REQ:
					AnswerAccountRequest(stream, command, body);
					break;
				case COMMAND.SU_Auth_End_NFY:
					return;
				}
			}
		}
	}

	/// <summary>
	/// SHA-1 in upper-case hex, as the client's Sender sends a password.
	/// </summary>
	private static string Sha1(string text)
	{
		StringBuilder hash = new StringBuilder();
		foreach (byte code in SHA1.HashData(Encoding.UTF8.GetBytes(text)))
		{
			hash.Append(code.ToString("X2"));
		}
		return hash.ToString();
	}

	/// <summary>
	/// The account whose id matches and whose password hash is pwd; null when none.
	/// </summary>
	private static string[] FindAccount(string userID, string pwd)
	{
		lock (data)
		{
			return data["Account"].Find(account => account[0] == userID && account[1] == pwd);
		}
	}

	private static string[] FindAccount(long userSN)
	{
		lock (data)
		{
			return data["Account"].Find(account => long.Parse(account[2]) == userSN);
		}
	}

	/// <summary>
	/// The requests made for a logged-in account, by its userSN: a one-time key for a web page (and
	/// the school board's, with the account's region school set), the push token, and the change of
	/// the account's id and password.
	/// </summary>
	private static void AnswerAccountRequest(Stream stream, COMMAND command, byte[] body)
	{
		if (command == COMMAND.SU_OTP_Auth_Set_REQ)
		{
			SU_OTP_Auth_Set_REQ request = Read<SU_OTP_Auth_Set_REQ>(body);
			SU_OTP_Auth_Set_ACK ack = new SU_OTP_Auth_Set_ACK();
			ack.result = FindAccount(request.userSN) != null;
			ack.OTPKey = ack.result ? Guid.NewGuid().ToString() : string.Empty;
			ack.ExtraType = request.ExtraType;
			Send(stream, COMMAND.SU_OTP_Auth_Set_ACK, ack);
		}
		else if (command == COMMAND.SU_OTP_Region_School_Set_REQ)
		{
			SU_OTP_Region_School_Set_REQ request = Read<SU_OTP_Region_School_Set_REQ>(body);
			SU_OTP_Region_School_Set_ACK ack = new SU_OTP_Region_School_Set_ACK();
			ack.result = Keep(request.userSN, "School", request.schoolID.ToString());
			ack.OTPKey = ack.result ? Guid.NewGuid().ToString() : string.Empty;
			Send(stream, COMMAND.SU_OTP_Region_School_Set_ACK, ack);
		}
		else if (command == COMMAND.SU_PushToken_Set_REQ)
		{
			SU_PushToken_Set_REQ request = Read<SU_PushToken_Set_REQ>(body);
			SU_PushToken_Set_ACK ack = new SU_PushToken_Set_ACK();
			ack.pushToken = Keep(request.userSN, "PushToken", request.pushToken) ? request.pushToken : string.Empty;
			Send(stream, COMMAND.SU_PushToken_Set_ACK, ack);
		}
		else
		{
			SU_Member_Login_info_Change_REQ request = Read<SU_Member_Login_info_Change_REQ>(body);
			SU_Member_Login_info_Change_ACK ack = new SU_Member_Login_info_Change_ACK();
			ack.userSN = request.userSN;
			lock (data)
			{
				string[] account = FindAccount(request.userSN);
				if (account == null)
				{
					ack.result = 1;
				}
				else if (data["Account"].Exists(other => other != account && other[0] == request.uid))
				{
					ack.result = 2;
				}
				else
				{
					account[0] = request.uid;
					account[1] = request.pwd.ToUpperInvariant();
				}
			}
			Send(stream, COMMAND.SU_Member_Login_info_Change_ACK, ack);
		}
	}

	/// <summary>
	/// Keeps a value for the account of userSN, in the section of that name; false for no account.
	/// </summary>
	private static bool Keep(long userSN, string section, string value)
	{
		if (FindAccount(userSN) == null)
		{
			return false;
		}
		lock (data)
		{
			if (!data.ContainsKey(section))
			{
				data[section] = new List<string[]>();
			}
			data[section].Add(new[] { userSN.ToString(), value });
		}
		return true;
	}

	/// <summary>
	/// A refused login carries userSN 0 and, in the key's place, the server's reason.
	/// </summary>
	private static SU_LOGIN_ACK Login(string[] account)
	{
		SU_LOGIN_ACK ack = new SU_LOGIN_ACK();
		if (account == null)
		{
			ack.authkey = "The ID or password is wrong.";
			return ack;
		}
		ack.userSN = long.Parse(account[2]);
		ack.authkey = Guid.NewGuid().ToString();
		ack.lastConnectWorldID = int.Parse(account[3]);
		ack.lastConnectCharName = account[0];
		ack.masterlevel = (account.Length > 4) ? int.Parse(account[4]) : 0;
		lock (issuedKeys)
		{
			issuedKeys[ack.authkey] = account;
		}
		return ack;
	}

	private static SU_SERVERINFO_ACK ServerInfo()
	{
		string[] game = servers["GameServer"];
		List<string[]> worlds = data["World"];
		SU_SERVERINFO_ACK ack = new SU_SERVERINFO_ACK();
		ack.worldListCount = worlds.Count;
		ack.worldList = "[WorldList]\n" + string.Join("\n", worlds.ConvertAll(row => string.Join("\t", row)));
		ack.serverListCount = 1;
		ack.serverList = string.Format("[ServerList]\n1\t{0}\t{1}\t{2}\tOPEN\t0\t4000\t1", worlds[0][0], game[1], game[2]);
		return ack;
	}
}
