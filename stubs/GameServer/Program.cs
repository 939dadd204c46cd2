// Stand-in for the game server (outside the project). Listens on the GameServer row of the server
// info file, sends GS_ENCRYPTKEY_NFY on connect, and answers each request named in gamedata.txt
// with the packets listed under it there: a "[..._REQ]" line starts the answer to that request
// ("[..._REQ field=value]" to a request with that value, with or without a plain "[..._REQ]"),
// each following "[NAME]" section is one object of the project's class NAME with "field<TAB>value"
// rows, over the values of the request's fields of the same name (so the login's auth key comes
// back in GS_PATCH_START_NFY; a number in the answer field's own number type). An object whose
// class has an ePACKET_ID is a packet of its own; any other object (a record) follows the packet
// before it in the same frame. A value "#NAME" counts the sections named NAME that follow, up to the
// next packet (or, for a nested NAME, up to the next section less deep); "=FIELD" is the value of
// the request's field FIELD. A section "[.field]" is
// a record nested in the object before it with one dot fewer: the next element of that object's
// array field (a class field: the record itself); "[..field]" nests in that record, and so on.
// Frames are the project's own (PacketHeader, RawSerializer).
// The player's totals: the "[TOTALS]" block's rows are "total<TAB>start<TAB>field<TAB>field...".
// Each session (connection) holds the totals from their start values; every answer field named in
// a row carries that total, and a row "field<TAB>total" in an answer section gives the field a
// total by its name (in a number array's row, each element that names a total). A total may be
// any of the player's counts (an item's too). An answer section's row "+total<TAB>n" adds n to it, "-total<TAB>n" takes n
// (n a number or the name of a request field); these change the totals before the answer is written.
// A number array field's row gives its elements separated by commas ("BIDX<TAB>1,2,3"); a request's
// number array matches by its numbers up to the first 0 ("[NAME unitkind=]": none).
// A purchase the billing server verified (ValtaNix.BillingServer.Connector.Verified, raised only in
// the process that runs both, when a test has set the purchase paid) is credited to each session:
// the "[CB_VERIFIED_REQ]" answer is written over the verified purchase's fields.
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

static class Program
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
			new Thread(() => { try { Serve(client); } catch (IOException) { } }) { IsBackground = true }.Start();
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
			char[] chars = (char[])field.GetValue(obj) ?? new char[((LengthAttribute)Attribute.GetCustomAttribute(field, typeof(LengthAttribute))).Length];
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
					long amount = (asked != null) ? Convert.ToInt64(asked.GetValue(request)) : long.Parse(row[1]);
					held[row[0].Substring(1)] += (row[0][0] == '+') ? amount : -amount;
				}
			}
		}
	}

	private static void Answer(Stream stream, List<Section> sections, object request, Dictionary<string, long> held)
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
			object obj = Build(FindClass(section.Name), sections, sections.IndexOf(section), request, held);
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
	// ("#NAME" counted), then the records nested in it.
	private static object Build(Type type, List<Section> sections, int index, object request, Dictionary<string, long> held)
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
			else
			{
				value = string.Join(",", Array.ConvertAll(value.Split(','), part => held.ContainsKey(part) ? held[part].ToString() : part));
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
				object record = Build(elementType, sections, i, request, held);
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
			Random random = new Random();
			List<Section> keys = new List<Section>();
			keys.Add(new Section { Name = ePACKET_ID.GS_ENCRYPTKEY_NFY.ToString() });
			foreach (string field in new string[] { "ui8Key1_send", "ui8Key2_send", "ui8Key1_recv", "ui8Key2_recv" })
			{
				keys[0].Rows.Add(new string[] { field, random.Next(1, 256).ToString() });
			}
			Answer(stream, keys, null, held);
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
				List<Section> answer;
				if (answers.TryGetValue(name, out answer) || AnsweredByField(name))
				{
					object request = Activator.CreateInstance(FindClass(name));
					new RawSerializer(request.GetType(), false).Deserialize(request, new MemoryStream(body));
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
					if (answer != null)
					{
						lock (stream)
						{
							Answer(stream, answer, request, held);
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
						Answer(session.Key, answers["CB_VERIFIED_REQ"], verified, session.Value);
					}
				}
				catch (Exception closed) when (closed is IOException || closed is ObjectDisposedException)
				{
					sessions.Remove(session.Key);
				}
			}
		}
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
}
