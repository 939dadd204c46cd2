// Part of the game server stand-in (outside the project): the rewards a session takes once. A mail's
// attachment the session took (GS_MAILBOX_APPENDING_GET_REQ) or time reduction it used (a
// GS_TIMESUBTRACT_*_REQ, which names it by its mailID) is gone from its mail: the mail leaves the
// received list (and its count) for the history list, where it is read with the time of its take,
// and the answers' sections of that mail (its reading, a second take) carry no attachment and add
// nothing; its history reading is its reading as it came. The protection reward
// (GS_PROTECT_CASH_REWARD_GET_REQ) pays what the session's connect time has built up since its last
// take, as the client counts it (MainDlg): one jade a 140 seconds, at most 30 a take and 50 in all.
using System;
using System.Collections.Generic;
using System.Reflection;
using PROTOCOL.GAME;

static partial class Program
{
	private static readonly string[] attachment = { "Cash", "Rice", "Tree", "ItemKind", "ItemNum", "UnitKind", "UnitNum", "i32Exploit", "buildTimeSubtract", "timeSubtractType" };

	/// <summary> The answer less the attachments of the mails the session took; a take or a reduction adds its mail to them. </summary>
	private static List<Section> Taken(object request, List<Section> answer, List<string> taken)
	{
		FieldInfo mail = request.GetType().GetField("MailID") ?? request.GetType().GetField("mailID");
		string id = (mail == null) ? null : Text(mail.GetValue(request));
		List<Section> left = (answer == null) ? null : new List<Section>();
		for (int i = 0; left != null && i < answer.Count; i++)
		{
			Section section = answer[i];
			if (section.Name == "MAILBOX_INFO" && taken.Contains(Row(section, "MailID")))
			{
				continue;
			}
			if (taken.Contains(Row(section, "MailID")) || (i == 0 && taken.Contains(id)))
			{
				section = new Section { Name = section.Name };
				foreach (string[] row in answer[i].Rows)
				{
					if (row[0][0] != '+' && row[0][0] != '-')
					{
						section.Rows.Add((Array.IndexOf(attachment, row[0]) < 0) ? row : new string[] { row[0], "0" });
					}
				}
			}
			left.Add(section);
		}
		if (request is GS_MAILBOX_APPENDING_GET_REQ || (mail != null && mail.Name == "mailID"))
		{
			taken.Add(id);
		}
		return left;
	}

	/// <summary>
	/// The history list's answer with the records of the mails the session took, as the received list had them,
	/// read at their take (a time the session holds); a history mail's reading, its received reading's answer.
	/// </summary>
	private static List<Section> History(object request, List<Section> answer, List<string> taken, Dictionary<string, long> held)
	{
		foreach (string id in taken)
		{
			if (!held.ContainsKey("Read" + id))
			{
				held["Read" + id] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			}
		}
		GS_MAILBOX_HISTORY_GET_REQ reading = request as GS_MAILBOX_HISTORY_GET_REQ;
		List<Section> read;
		if (reading != null && taken.Contains(reading.MailID.ToString()) && answers.TryGetValue("GS_MAILBOX_GET_REQ MailID=" + reading.MailID, out read))
		{
			Section history = new Section { Name = "GS_MAILBOX_HISTORY_GET_ACK" };
			history.Rows.AddRange(read[0].Rows);
			return new List<Section> { history };
		}
		if (!(request is GS_MAILBOX_HISTORY_LIST_GET_REQ))
		{
			return answer;
		}
		List<Section> listed = new List<Section>(answer);
		foreach (Section mail in answers["GS_MAILBOX_LIST_GET_REQ"])
		{
			if (mail.Name == "MAILBOX_INFO" && taken.Contains(Row(mail, "MailID")))
			{
				Section record = new Section { Name = "MAILBOX_HISTORY_INFO" };
				record.Rows.AddRange(mail.Rows);
				record.Rows.Add(new string[] { "IsRead", "1" });
				record.Rows.Add(new string[] { "DateVary_Read", held["Read" + Row(mail, "MailID")].ToString() });
				listed.Add(record);
			}
		}
		return listed;
	}

	/// <summary>
	/// The protection reward's pay ("Paid") from the connect time built up ("Connected", in seconds, with the
	/// time since it was counted), less what it pays for; "Protected" is what the session was paid before.
	/// The time it is counted at.
	/// </summary>
	private static DateTime Protect(object request, Dictionary<string, long> held, DateTime counted)
	{
		if (!(request is GS_PROTECT_CASH_REWARD_GET_REQ))
		{
			return counted;
		}
		long seconds = held["Connected"] + (long)(DateTime.Now - counted).TotalSeconds;
		held["Paid"] = Math.Min(Math.Min(seconds / 140, 30), 50 - held["Protected"]);
		held["Connected"] = seconds - held["Paid"] * 140;
		return DateTime.Now;
	}
}
