// Part of the game server stand-in (outside the project): the rewards a session takes once. A mail's
// attachment the session took (GS_MAILBOX_APPENDING_GET_REQ) or time reduction it used (a
// GS_TIMESUBTRACT_*_REQ, which names it by its mailID) is gone from its mail: the answers' sections
// of that mail (its list record, its reading, a second take) carry no attachment and add nothing. The protection reward (GS_PROTECT_CASH_REWARD_GET_REQ) pays what the session's connect
// time has built up since its last take, as the client counts it (MainDlg): one jade a 140 seconds,
// at most 30 a take and 50 in all.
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
