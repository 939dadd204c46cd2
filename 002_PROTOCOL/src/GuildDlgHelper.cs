using System.Collections.Generic;

/// <summary>
/// Keeps the guild members' detail info (grades and scores) that GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK
/// brings, for the guild screens, and words a member's connection state.
/// </summary>
public class GuildDlgHelper : NrTSingleton<GuildDlgHelper>
{
	Dictionary<long, PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO> _detailInfos = new Dictionary<long, PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO>();

	GuildDlgHelper()
	{
	}

	public void clear()
	{
		_detailInfos.Clear();
	}

	public void Add(PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO info)
	{
		_detailInfos[info.uid] = info;
	}

	/// <summary> The member's detail info, or null when none has arrived. </summary>
	public PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO GetMemberDetailInfo(long uid)
	{
		PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO info = null;
		_detailInfos.TryGetValue(uid, out info);
		return info;
	}

	/// <summary> "접속중" for a connected member, else the date of the last login. </summary>
	public string GetConnectedString(bool connected, long loginDate)
	{
		if (connected)
		{
			return "접속중";
		}

		System.DateTime due = PublicMethod.GetDueDate(loginDate);
		string str = ValtaNix.NTextManager.Instance.GetText("Interface", "198");
		string str_param = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_param, str, "param1", due.Year, "param2", due.Month, "param3", due.Day);
		return str_param;
	}
}
