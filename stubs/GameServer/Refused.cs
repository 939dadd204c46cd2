// Part of the game server stand-in (outside the project): what a session has done already, which
// the server does not do twice. A quest the session completed (a GS_QUEST_COMPLETE_ACK that
// completes it: the quest battle's completion after the quest's own) is not completed again, and a
// guild's join (GS_NEWGUILD_MEMBER_APPLY_REQ) while the session's player is in a guild (joined by
// an answer with its GS_NEWGUILD_MEMBER_JOIN_ACK, left by GS_NEWGUILD_MEMBER_LEAVE_ACK) is refused:
// each answered with its failure's result code alone, as its handler expects of a refusal.
using System.Collections.Generic;
using System.IO;
using PROTOCOL.GAME;

static partial class Program
{
	/// <summary> The answer, or the refusal of what the session has done already (done: its deeds). </summary>
	private static List<Section> Refused(object request, List<Section> answer, HashSet<string> done, Dictionary<string, long> held, Stream stream, Dictionary<string, string> seen)
	{
		if (answer == null || answer.Count == 0)
		{
			return answer;
		}
		string deed = null;
		string[] refusal = null;
		if (answer[0].Name == "GS_QUEST_COMPLETE_ACK")
		{
			GS_QUEST_COMPLETE_ACK completion = (GS_QUEST_COMPLETE_ACK)Build(typeof(GS_QUEST_COMPLETE_ACK), answer, 0, request, held, stream, seen);
			deed = (completion.Result == 0 && completion.Complete == 1) ? string.Format("quest {0}.{1}.{2}", completion.QuestPackageKind, completion.QuestGroupKind, completion.QuestKind) : null;
			refusal = new string[] { "Result", ((int)eRESULT.R_FAIL).ToString() };
		}
		else if (answer[0].Name == "GS_NEWGUILD_MEMBER_APPLY_ACK" && answer.Exists(section => section.Name == "GS_NEWGUILD_MEMBER_JOIN_ACK"))
		{
			deed = "guild";
			refusal = new string[] { "i32Result", ((int)eRESULT.R_FAIL_GUILD_ALREADYGUILD).ToString() };
		}
		else if (answer[0].Name == "GS_NEWGUILD_MEMBER_LEAVE_ACK")
		{
			done.Remove("guild");
		}
		if (deed == null || done.Add(deed))
		{
			return answer;
		}
		Section refused = new Section { Name = answer[0].Name };
		refused.Rows.Add(refusal);
		return new List<Section> { refused };
	}
}
