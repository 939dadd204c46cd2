// Stand-in for the game server (outside the project). Listens on the GameServer row of the server
// info file, sends GS_ENCRYPTKEY_NFY on connect, and answers each request named in gamedata.txt
// with the packets listed under it there: a "[..._REQ]" line starts the answer to that request
// ("[..._REQ field=value]" to a request with that value, with or without a plain "[..._REQ]";
// to a request without that field, when the session's last request that had it had that value),
// each following "[NAME]" section is one object of the project's class NAME with "field<TAB>value"
// rows, over the values of the request's fields of the same name (so the login's auth key comes
// back in GS_PATCH_START_NFY; a number in the answer field's own number type). An object whose
// class has an ePACKET_ID is a packet of its own; any other object (a record) follows the packet
// before it in the same frame. A value "#NAME" counts the sections named NAME that follow, up to the
// next packet (or, for a nested NAME, up to the next section less deep); "=FIELD" is the value of
// the request's field FIELD; "@FIELD" the session's: its player's (its login answer's) field, else
// the field's value in the session's last request that had it; "%FIELD" the hash of the map that the
// answer's field FIELD (a row above) names, as the server reads it (SimBattleRoom.LoadMap4Server).
// A section "[LATER ms]" holds the rest of the answer back that long; the session's next request of
// the same name (a cancel) drops it. A section "[.field]" is
// a record nested in the object before it with one dot fewer: the next element of that object's
// array field (a class field: the record itself); "[..field]" nests in that record, and so on.
// Frames are the project's own (PacketHeader, RawSerializer).
// The player's totals: the "[TOTALS]" block's rows are "total<TAB>start<TAB>field<TAB>field...".
// Each session (connection) holds the totals from their start values; every answer field named in
// a row carries that total, and a row "field<TAB>total" in an answer section gives the field a
// total by its name (in a number array's row, each element that names a total). A total may be
// any of the player's counts (an item's too). An answer section's row "+total<TAB>n" adds n to it, "-total<TAB>n" takes n
// (n a number, the name of a request field or a total); these change the totals before the answer is written.
// A total's name may carry "{FIELD}", the request's field's value ("Item{ItemKind}": the count of the
// item kind asked for); such a total the data does not start is 0. An n "TABLE:FIELD:COLUMN" is the
// number in that column (from 0) of the client's table TABLE (a copy of Resources/ndt's beside this
// program) in the row whose first column is the request's field FIELD (a general's price by its kind).
// A number array field's row gives its elements separated by commas ("BIDX<TAB>1,2,3"); a request's
// number array matches by its numbers up to the first 0 ("[NAME unitkind=]": none).
// The PvP record: each session keeps the PvP battles its player played (its
// GS_PVP_PLUNDER_RESULT_SET_REQs); the answer to the PvP record page (GS_PVP_PLUNDER_RESULT2_GET_ACK)
// lists them, newest first, before gamedata's records: a battle's PlunderID is its room id; its
// date is the day it was played (gamedata's record's replay is the HTTP stand-in's shipped one).
// The school search (GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_REQ) answers the schools of its data whose
// names hold the typed text.
// A purchase the billing server verified (ValtaNix.BillingServer.Connector.Verified, raised only in
// the process that runs both, when a test has set the purchase paid) is credited to each session:
// the "[CB_VERIFIED_REQ]" answer is written over the verified purchase's fields.
// Territory.cs: the player's territory each session holds (its buildings' indexes, cells, turns
// and works, its map, its barracks' training queues), which gives the territory's answers their
// indexes, cells and costs.
// Rewards.cs: a mail's attachment or time reduction and the protection reward, each taken once by
// the session; a taken mail in the history list instead of the received one.
// Refused.cs: what a session has done already, refused a second time (a quest's completion, a
// guild's join while in a guild).
// Rooms.cs: the free PvP rooms that sessions share (a session's room making, from the data's
// answer, lists the room to the others; entering it, the ready, the chief's slot changes (closed,
// open, a CPU, a role's slot), the chief's countdown and start and the battle's players and CPUs go
// to all its members; a room's CPU battle is of the room's type and map), and their battle's hash comparison (each frame sync's
// hash against the chief's: GS_PVP_HASHKEY_FAILED_NFY to the room on a mismatch).
// A networked PvP battle runs in lock-step (LockStepRoom.cs): Answer hands each answer packet to
// it first, which joins the session to the battle's room, stamps the server frame of an answer in
// a running room and queues a battle command's notice for the room's next
// GS_CLIENT_PVP_FRAME_SYNC_NFY (outside a running room such an answer is not sent); Serve tells it
// each request's name, which readies a session for the key frames or leaves the room. A notice the
// client sends is answered by a "[NAME field=value]" section (GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY).
// A record's class is one of the PROTOCOL namespaces or Simulator's (PVP_REINFORCEMENT_INFO).
// usage: GameServer [serverinfo.txt] [gamedata.txt]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using ValtaNix.Net.Serialization;

static partial class Program
{
	private class Section
	{
		public string Name;
		public List<string[]> Rows = new List<string[]>();
	}

	private static Dictionary<string, List<Section>> answers = new Dictionary<string, List<Section>>();

	// An answer field's name -> the total it carries.
	private static Dictionary<string, string> totalFields = new Dictionary<string, string>();

	// The sessions' links, with their totals.
	private static Dictionary<Stream, Dictionary<string, long>> sessions = new Dictionary<Stream, Dictionary<string, long>>();

	private static void Main(string[] args)
	{
		string[] self = null;
		foreach (string line in File.ReadAllLines(args.Length > 0 ? args[0] : "stubs/HttpServer/patch/serverinfo.txt"))
		{
			string[] row = line.Trim().Split('\t');
			if (row[0] == "GameServer")
			{
				self = row;
			}
		}
		ReadAnswers(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "gamedata.txt"));
		ValtaNix.BillingServer.Connector.Verified += Credit;
		TcpListener listener = new TcpListener(IPAddress.Parse(self[1]), int.Parse(self[2]));
		listener.Start();
		Console.WriteLine("GameServer listening on {0}:{1}", self[1], self[2]);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			// A client that drops its link ends its session, not the server.
			Stream link = client.GetStream();
			new Thread(() => { try { Serve(client); } catch (IOException) { } finally { Leave(link); } }) { IsBackground = true }.Start();
		}
	}

	private static void ReadAnswers(string path)
	{
		List<Section> current = null;
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.Trim();
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				string name = line.Substring(1, line.Length - 2);
				if (name.Split(' ')[0].EndsWith("_REQ") || name.Contains("="))
				{
					current = new List<Section>();
					answers[name] = current;
				}
				else
				{
					if (name == "TOTALS")
					{
						current = new List<Section>();
						answers[name] = current;
					}
					current.Add(new Section { Name = name });
				}
			}
			else if (line.Length > 0)
			{
				current[current.Count - 1].Rows.Add(line.Split('\t'));
			}
		}
		foreach (string[] row in answers["TOTALS"][0].Rows)
		{
			for (int i = 2; i < row.Length; i++)
			{
				totalFields[row[i]] = row[0];
			}
		}
	}

	/// <summary> A field's row in the first answer section of that name (a setting the client is sent). </summary>
	internal static string Setting(string section, string field)
	{
		foreach (List<Section> sections in answers.Values)
		{
			foreach (Section answer in sections)
			{
				foreach (string[] row in answer.Rows)
				{
					if (answer.Name == section && row[0] == field)
					{
						return row[1];
					}
				}
			}
		}
		return null;
	}

	private static Type FindClass(string name)
	{
		foreach (Type type in typeof(ePACKET_ID).Assembly.GetTypes())
		{
			if (type.Name == name && type.Namespace != null && (type.Namespace.StartsWith("PROTOCOL") || type.Namespace == "Simulator"))
			{
				return type;
			}
		}
		throw new InvalidDataException("no packet class " + name);
	}

	private static void SetField(object obj, string name, string value)
	{
		FieldInfo field = obj.GetType().GetField(name);
		if (field.FieldType == typeof(char[]))
		{
			// A text of its own (not the request's, which the same name may have given it).
			char[] given = (char[])field.GetValue(obj);
			char[] chars = new char[(given != null) ? given.Length : ((LengthAttribute)Attribute.GetCustomAttribute(field, typeof(LengthAttribute))).Length];
			field.SetValue(obj, chars);
			value.CopyTo(0, chars, 0, Math.Min(value.Length, chars.Length - 1));
		}
		else if (field.FieldType.IsArray)
		{
			field.SetValue(obj, Values(field.FieldType.GetElementType(), value));
		}
		else if (field.FieldType.IsEnum)
		{
			field.SetValue(obj, Enum.Parse(field.FieldType, value));
		}
		else
		{
			field.SetValue(obj, Convert.ChangeType(value, field.FieldType));
		}
	}

	/// <summary> A row's comma-separated numbers as an array field's elements. </summary>
	private static Array Values(Type elementType, string value)
	{
		string[] parts = value.Split(',');
		Array values = Array.CreateInstance(elementType, parts.Length);
		for (int i = 0; i < parts.Length; i++)
		{
			values.SetValue(Convert.ChangeType(parts[i], elementType), i);
		}
		return values;
	}

	internal static void Write(Stream body, object obj)
	{
		int size;
		new RawSerializer(obj.GetType(), false).Serialize(obj, body, out size);
	}

	internal static void Send(Stream stream, ePACKET_ID id, MemoryStream body)
	{
		PacketHeader header = new PacketHeader();
		header.size = (ushort)(PacketHeader.SIZE + body.Length);
		header.type = (ushort)id;
		MemoryStream frame = new MemoryStream();
		Write(frame, header);
		body.WriteTo(frame);
		stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
		Console.WriteLine("GameServer sent {0}", id);
	}

	private static Dictionary<string, long> StartTotals()
	{
		Dictionary<string, long> held = new Dictionary<string, long>();
		foreach (string[] row in answers["TOTALS"][0].Rows)
		{
			held[row[0]] = long.Parse(row[1]);
		}
		return held;
	}

	/// <summary> The answer's "+total"/"-total" rows added to and taken from the session's totals. </summary>
	private static void Settle(List<Section> sections, object request, Dictionary<string, long> held)
	{
		foreach (Section section in sections)
		{
			foreach (string[] row in section.Rows)
			{
				if (row[0][0] == '+' || row[0][0] == '-')
				{
					FieldInfo asked = (request == null) ? null : request.GetType().GetField(row[1]);
					long amount = (asked != null) ? Convert.ToInt64(asked.GetValue(request)) : row[1].Contains(":") ? Listed(row[1].Split(':'), request) : held.ContainsKey(row[1]) ? held[row[1]] : long.Parse(row[1]);
					string total = Named(row[0].Substring(1), request);
					long had;
					held.TryGetValue(total, out had);
					held[total] = had + ((row[0][0] == '+') ? amount : -amount);
				}
			}
		}
	}

	/// <summary> The number a table lists for the request: { table, field, column }. </summary>
	private static long Listed(string[] where, object request)
	{
		string key = Text(request.GetType().GetField(where[1]).GetValue(request));
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, where[0])))
		{
			string[] columns = line.Split('\t');
			if (columns[0] == key)
			{
				return long.Parse(columns[int.Parse(where[2])]);
			}
		}
		throw new InvalidDataException(where[0] + " lists no " + key);
	}

	/// <summary> A total's name with its "{FIELD}" the request's field's value. </summary>
	private static string Named(string name, object request)
	{
		int open = name.IndexOf('{');
		if (open < 0 || request == null)
		{
			return name;
		}
		int close = name.IndexOf('}', open);
		return name.Substring(0, open) + Text(request.GetType().GetField(name.Substring(open + 1, close - open - 1)).GetValue(request)) + name.Substring(close + 1);
	}

	private static void Answer(Stream stream, List<Section> sections, object request, Dictionary<string, long> held, Dictionary<string, string> seen)
	{
		ePACKET_ID id = 0;
		MemoryStream body = null;
		Settle(sections, request, held);
		foreach (Section section in sections)
		{
			if (section.Name.StartsWith("."))
			{
				continue;
			}
			object obj = Build(FindClass(section.Name), sections, sections.IndexOf(section), request, held, stream, seen);
			Share(stream, request, obj);
			ePACKET_ID packetId;
			if (Enum.TryParse(section.Name, out packetId))
			{
				if (body != null)
				{
					Send(stream, id, body);
				}
				id = packetId;
				body = LockStepRoom.Takes(stream, packetId, obj) ? null : new MemoryStream();
			}
			if (body != null)
			{
				Write(body, obj);
			}
		}
		if (body != null)
		{
			Send(stream, id, body);
		}
	}

	// A request's value as the data writes it: an enum by its number, a text by its characters, a
	// number array by its numbers up to the first 0, separated by commas.
	private static string Text(object value)
	{
		if (value is Enum)
		{
			return ((Enum)value).ToString("D");
		}
		if (value is int[])
		{
			int[] numbers = (int[])value;
			int end = Array.IndexOf(numbers, 0);
			return string.Join(",", Array.ConvertAll(numbers, n => n.ToString()), 0, (end < 0) ? numbers.Length : end);
		}
		return (value is char[]) ? new string((char[])value).Split('\0')[0] : Convert.ToString(value);
	}

	private static int Depth(string name)
	{
		return name.Length - name.TrimStart('.').Length;
	}

	// One object of the section at index: the request's fields of the same name, the section's rows
	// ("#NAME" counted, "@FIELD" the session's), then the records nested in it.
	private static object Build(Type type, List<Section> sections, int index, object request, Dictionary<string, long> held, Stream stream, Dictionary<string, string> seen)
	{
		object obj = Activator.CreateInstance(type);
		foreach (FieldInfo field in obj.GetType().GetFields())
		{
			FieldInfo asked = (request == null) ? null : request.GetType().GetField(field.Name);
			if (asked != null && (asked.FieldType == field.FieldType || (asked.FieldType.IsPrimitive && field.FieldType.IsPrimitive)))
			{
				object value = asked.GetValue(request);
				field.SetValue(obj, (asked.FieldType == field.FieldType) ? value : Convert.ChangeType(value, field.FieldType));
			}
			string total;
			if (totalFields.TryGetValue(field.Name, out total))
			{
				field.SetValue(obj, Convert.ChangeType(held[total], field.FieldType));
			}
		}
		foreach (string[] row in sections[index].Rows)
		{
			string value = row.Length > 1 ? row[1] : string.Empty;
			if (value.StartsWith("#"))
			{
				value = Count(sections, index, value.Substring(1)).ToString();
			}
			else if (value.StartsWith("="))
			{
				value = Text(request.GetType().GetField(value.Substring(1)).GetValue(request));
			}
			else if (value.StartsWith("@"))
			{
				value = Session(stream, seen, value.Substring(1));
			}
			else if (value.StartsWith("%"))
			{
				value = MapHash(Convert.ToInt16(type.GetField(value.Substring(1)).GetValue(obj))).ToString();
			}
			else
			{
				value = string.Join(",", Array.ConvertAll(value.Split(','), part => held.ContainsKey(Named(part, request)) ? held[Named(part, request)].ToString() : (Named(part, request) != part) ? "0" : part));
			}
			if (row[0][0] != '+' && row[0][0] != '-')
			{
				SetField(obj, row[0], value);
			}
		}
		int depth = Depth(sections[index].Name);
		Dictionary<string, int> filled = new Dictionary<string, int>();
		for (int i = index + 1; i < sections.Count && Depth(sections[i].Name) > depth; i++)
		{
			if (Depth(sections[i].Name) == depth + 1)
			{
				FieldInfo field = type.GetField(sections[i].Name.TrimStart('.'));
				Type elementType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
				object record = Build(elementType, sections, i, request, held, stream, seen);
				if (!field.FieldType.IsArray)
				{
					field.SetValue(obj, record);
					continue;
				}
				int n;
				filled.TryGetValue(field.Name, out n);
				filled[field.Name] = n + 1;
				Array array = (Array)field.GetValue(obj);
				if (array == null || array.Length <= n)
				{
					Array grown = Array.CreateInstance(elementType, n + 1);
					if (array != null)
					{
						Array.Copy(array, grown, array.Length);
					}
					array = grown;
				}
				array.SetValue(record, n);
				field.SetValue(obj, array);
			}
		}
		return obj;
	}

	/// <summary> The hash of the map a battle plays (a use map's: its ground map, as usemapControl.txt names it), as the server reads that map (its tile file). </summary>
	private static int MapHash(int mapKind)
	{
		mapKind = (mapKind > 1000000) ? new Rows<BaseTable.NrTableUsemapControl>("usemapControl.txt").Find(row => row.kind == mapKind % 1000000).mapKind : mapKind;
		return new Simulator.SimBattleRoom(null, 0, 0, Simulator.SimBattleRoom.eType.SIEGE, 0, 0, false, 0, 0f, 0, string.Empty, 0, 0).LoadMap4Server((short)mapKind);
	}

	private static int Count(List<Section> sections, int index, string name)
	{
		int count = 0;
		ePACKET_ID packetId;
		for (int i = index + 1; i < sections.Count && !Enum.TryParse(sections[i].Name, out packetId) && Depth(sections[i].Name) >= Depth(name); i++)
		{
			if (sections[i].Name == name)
			{
				count++;
			}
		}
		return count;
	}

	private static void Serve(TcpClient client)
	{
		using (client)
		{
			NetworkStream stream = client.GetStream();
			Dictionary<string, long> held = StartTotals();
			lock (sessions)
			{
				sessions[stream] = held;
			}
			Dictionary<string, string> seen = new Dictionary<string, string>();
			Territory land = new Territory();
			System.Action<List<Section>> send = notice =>
			{
				lock (stream)
				{
					try
					{
						Answer(stream, notice, null, held, seen);
					}
					catch (Exception closed) when (closed is IOException || closed is ObjectDisposedException)
					{
					}
				}
			};
			Random random = new Random();
			List<Section> keys = new List<Section>();
			keys.Add(new Section { Name = ePACKET_ID.GS_ENCRYPTKEY_NFY.ToString() });
			foreach (string field in new string[] { "ui8Key1_send", "ui8Key2_send", "ui8Key1_recv", "ui8Key2_recv" })
			{
				keys[0].Rows.Add(new string[] { field, random.Next(1, 256).ToString() });
			}
			Answer(stream, keys, null, held, null);
			List<Section> played = new List<Section>();
			List<Section> posts = new List<Section>();
			List<string> taken = new List<string>();
			DateTime counted = DateTime.Now;
			HashSet<string> done = new HashSet<string>();
			// The rest of an answer held back by its "[LATER ms]" section, the request it answers, and its timer.
			List<Section> later = null;
			string laterName = null;
			Timer waiting = null;
			while (true)
			{
				byte[] head = new byte[PacketHeader.SIZE];
				if (stream.ReadAtLeast(head, head.Length, false) < head.Length)
				{
					return;
				}
				PacketHeader header = new PacketHeader();
				new RawSerializer(typeof(PacketHeader), false).Deserialize(ref header, new MemoryStream(head));
				byte[] body = new byte[header.size - PacketHeader.SIZE];
				if (stream.ReadAtLeast(body, body.Length, false) < body.Length)
				{
					return;
				}
				string name = ((ePACKET_ID)header.type).ToString();
				Console.WriteLine("GameServer received {0}", name);
				LockStepRoom.Heard(stream, name);
				if (Together(stream, (ePACKET_ID)header.type, body))
				{
					continue;
				}
				lock (stream)
				{
					later = (laterName == name) ? null : later;
				}
				List<Section> answer;
				if (answers.TryGetValue(name, out answer) || AnsweredByField(name))
				{
					object request = Activator.CreateInstance(FindClass(name));
					new RawSerializer(request.GetType(), false).Deserialize(request, new MemoryStream(body));
					answer = Recalled(name, request, seen) ?? answer;
					// "[NAME field=value]" answers the request whose field has that value (an enum by
					// its number, a text by its characters) in place of the plain "[NAME]".
					foreach (FieldInfo field in request.GetType().GetFields())
					{
						object value = field.GetValue(request);
						List<Section> special;
						if (answers.TryGetValue(string.Format("{0} {1}={2}", name, field.Name, Text(value)), out special))
						{
							answer = special;
						}
					}
					land = (request is PROTOCOL.GAME.GS_PATCH_END_REQ) ? StartTerritory(answer, held) : land;
					land.Send = send;
					answer = History(request, Taken(request, Posted(request, Searched(request, Played(request, answer, played)), posts), taken), taken, held);
					answer = Territorial(request, answer, land, held);
					counted = Protect(request, held, counted);
					answer = Refused(request, answer, done, held, stream, seen);
					int at = (answer == null) ? -1 : answer.FindIndex(section => section.Name.StartsWith("LATER "));
					if (at >= 0)
					{
						List<Section> rest = answer.GetRange(at + 1, answer.Count - at - 1);
						Dictionary<string, string> then = new Dictionary<string, string>(seen);
						lock (stream)
						{
							later = rest;
							laterName = name;
						}
						waiting = new Timer(state =>
						{
							lock (stream)
							{
								if (later == rest)
								{
									later = null;
									waiting.Dispose();
									try
									{
										Answer(stream, rest, request, held, then);
									}
									catch (Exception closed) when (closed is IOException || closed is ObjectDisposedException)
									{
									}
								}
							}
						}, null, int.Parse(answer[at].Name.Substring(6)), Timeout.Infinite);
						answer = answer.GetRange(0, at);
					}
					if (answer != null)
					{
						lock (stream)
						{
							Answer(stream, answer, request, held, seen);
						}
					}
				}
			}
		}
	}

	/// <summary> The billing server's verified purchase, answered to each live session (a closed one goes). </summary>
	private static void Credit(ValtaNix.BillingServer.PROTOCOL.CB_VERIFIED_REQ verified)
	{
		lock (sessions)
		{
			foreach (KeyValuePair<Stream, Dictionary<string, long>> session in new List<KeyValuePair<Stream, Dictionary<string, long>>>(sessions))
			{
				try
				{
					lock (session.Key)
					{
						Answer(session.Key, answers["CB_VERIFIED_REQ"], verified, session.Value, null);
					}
				}
				catch (Exception closed) when (closed is IOException || closed is ObjectDisposedException)
				{
					sessions.Remove(session.Key);
				}
			}
		}
	}

	/// <summary>
	/// The "[NAME field=value]" answer for a field the request does not carry, by the value the
	/// field had in the session's last request that carried it (the league asked for after a
	/// request that named the player's guild); the request's own fields are then remembered.
	/// </summary>
	private static List<Section> Recalled(string name, object request, Dictionary<string, string> seen)
	{
		List<Section> recalled = null;
		foreach (KeyValuePair<string, string> field in seen)
		{
			List<Section> special;
			if (request.GetType().GetField(field.Key) == null && answers.TryGetValue(string.Format("{0} {1}={2}", name, field.Key, field.Value), out special))
			{
				recalled = special;
			}
		}
		foreach (FieldInfo field in request.GetType().GetFields())
		{
			seen[field.Name] = Text(field.GetValue(request));
		}
		return recalled;
	}

	/// <summary>
	/// A "@FIELD" value: the field of the session's player (its login answer), else its value in the
	/// session's last request that had it (the general the player chose).
	/// </summary>
	private static string Session(Stream stream, Dictionary<string, string> seen, string name)
	{
		lock (rooms)
		{
			FieldInfo field = typeof(PROTOCOL.GAME.GS_LOGIN_ACK).GetField(name);
			if (field != null && players.ContainsKey(stream))
			{
				return Text(field.GetValue(players[stream]));
			}
		}
		string value;
		return seen.TryGetValue(name, out value) ? value : "0";
	}

	/// <summary> Whether a "[NAME field=value]" answer stands for the request NAME. </summary>
	private static bool AnsweredByField(string name)
	{
		foreach (string key in answers.Keys)
		{
			if (key.StartsWith(name + " "))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary> The school search's answer: the schools of its list whose names hold the typed text. </summary>
	private static List<Section> Searched(object request, List<Section> answer)
	{
		PROTOCOL.GAME.GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_REQ search = request as PROTOCOL.GAME.GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_REQ;
		if (search == null)
		{
			return answer;
		}
		string typed = Text(search.SchoolName);
		return answer.FindAll(section => section.Name != "LOCAL_COMMUNITY_SCHOOL_INFO" || Row(section, "SchoolName").IndexOf(typed, StringComparison.OrdinalIgnoreCase) >= 0);
	}

	/// <summary>
	/// A board post the session wrote (GS_STORYCHAT_SET_REQ) kept as its record, its id the next after the
	/// data's posts and the ones written before (the acceptance's CommentID); the board's page
	/// (GS_STORYCHAT_GET_ACK) lists them, newest first, before the data's posts.
	/// </summary>
	private static List<Section> Posted(object request, List<Section> answer, List<Section> posts)
	{
		PROTOCOL.GAME.GS_STORYCHAT_SET_REQ post = request as PROTOCOL.GAME.GS_STORYCHAT_SET_REQ;
		if (post != null && answer != null)
		{
			string id = (Count(answers["GS_STORYCHAT_GET_REQ"], 0, "STORYCHAT_INFO") + posts.Count + 1).ToString();
			Section record = new Section { Name = "STORYCHAT_INFO" };
			record.Rows.Add(new string[] { "i64ChatID", id });
			record.Rows.Add(new string[] { "szNickName", Text(post.szNickName) });
			record.Rows.Add(new string[] { "szChatMsg", Text(post.szCharMsg) });
			record.Rows.Add(new string[] { "i16UserLevel", post.UserLevel.ToString() });
			posts.Insert(0, record);
			Section accepted = new Section { Name = answer[0].Name };
			accepted.Rows.AddRange(answer[0].Rows);
			accepted.Rows.Add(new string[] { "CommentID", id });
			return new List<Section> { accepted };
		}
		if (answer == null || answer.Count == 0 || answer[0].Name != "GS_STORYCHAT_GET_ACK")
		{
			return answer;
		}
		List<Section> listed = new List<Section>(answer);
		listed.InsertRange(1, posts);
		return listed;
	}

	/// <summary>
	/// A played PvP battle's result kept as its record's sections (the battle first, then its players);
	/// the PvP record page's answer with the kept records after its packet section.
	/// </summary>
	private static List<Section> Played(object request, List<Section> answer, List<Section> played)
	{
		PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_REQ result = request as PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_REQ;
		if (result != null)
		{
			List<Section> record = new List<Section> { new Section { Name = "PVP_BATTLE_RECORD_INFO" } };
			record[0].Rows.Add(new string[] { "PlunderID", result.i32RoomID.ToString() });
			record[0].Rows.Add(new string[] { "GroundMapKind", result.i32PVPGroundMapID.ToString() });
			record[0].Rows.Add(new string[] { "EndTimeElapse", result.i64EndTimeElapsed.ToString() });
			record[0].Rows.Add(new string[] { "AttackDate", DateTime.Now.ToString("yyyyMMdd") });
			record[0].Rows.Add(new string[] { "WinTeamID", result.byWinnerTeam.ToString() });
			for (int i = 0; i < result.i64UIDs.Length; i++)
			{
				if (result.i64UIDs[i] != 0)
				{
					Section user = new Section { Name = ".UserInfo" };
					user.Rows.Add(new string[] { "UserID", result.i64UIDs[i].ToString() });
					user.Rows.Add(new string[] { "NickName", Text(result.NickName[i].NickName) });
					user.Rows.Add(new string[] { "TeamID", result.i32UsersTeamID[i].ToString() });
					user.Rows.Add(new string[] { "KillCount", result.i32UsersUnitKillCnt[i].ToString() });
					record.Add(user);
				}
			}
			played.InsertRange(0, record);
		}
		if (answer == null || answer.Count == 0 || answer[0].Name != "GS_PVP_PLUNDER_RESULT2_GET_ACK")
		{
			return answer;
		}
		List<Section> listed = new List<Section>(answer);
		listed.InsertRange(1, played);
		return listed;
	}
}
