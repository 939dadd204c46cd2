/*
 * Lets a guild member change another member's rank or expel them from the guild. SetGuildMember
 * must run first: it stores the target in working_guildMember, ticks the toggle for the target's
 * current rank, and enables rank buttons based on the viewer's own rank and the target's newbie
 * status. On OK, the ticked toggle is compared with the current rank, and a rank-change packet is
 * sent only when they differ. A master handover first goes through a confirmation box, which is
 * answered after the form has already closed. The expel button asks for confirmation and then
 * sends a discharge packet for the same stored member.
 */
using UnityEngine;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;

public class GuildMemberSettingDlg : UIForm
{
	//------------------------------------------------------
	// UI Contol 바인딩
	//------------------------------------------------------
	UIButton	btn_close;

	UIGrid		m_grid_toggle;

	UIToggle	toggle_master;
	UIToggle	toggle_submaster;
	UIToggle	toggle_leader;
	UIToggle	toggle_member;
	UIToggle	toggle_new;

	UIButton	btn_master;
	UIButton	btn_submaster;
	UIButton	btn_leader;
	UIButton	btn_member;
	UIButton	btn_new;

	UIButton	btn_ok;
	UIButton	btn_out;

	public override void BindUIControls()
	{
		Transform relative_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(relative_win,			ref btn_close,		"CloseButton",		0);

		Transform relative_setting = NkUtil.GetChildNoRecursive(UIObject.transform, "MemberSetting");
		Transform relative_bg = NkUtil.GetChildNoRecursive(relative_setting, "MemberSetting_BG");
		BindControl(relative_bg,	ref toggle_master,		"Checkbox_Master",		0);
		BindControl(relative_bg,	ref toggle_submaster,	"Checkbox_SubMaster",	0);
		Transform relative_setting_grid = NkUtil.GetChildNoRecursive(relative_bg, "SettingGrid");
		m_grid_toggle = relative_setting_grid.GetComponent<UIGrid>();
		BindControl(relative_setting_grid,	ref toggle_leader,		"Checkbox_Leader",		0);
		BindControl(relative_setting_grid,	ref toggle_member,		"Checkbox_Member",		0);
		BindControl(relative_setting_grid,	ref toggle_new,			"Checkbox_New",			0);
		
		// Each rank toggle carries a UIButton on the same object, and SetGuildMember enables or
		// disables these to allow or block picking that rank. This must follow the toggle binding
		// above, since it reads the bound toggles.
		btn_master		= toggle_master.GetComponent<UIButton>();
		btn_submaster	= toggle_submaster.GetComponent<UIButton>();
		btn_leader		= toggle_leader.GetComponent<UIButton>();
		btn_member		= toggle_member.GetComponent<UIButton>();
		btn_new			= toggle_new.GetComponent<UIButton>();

		BindControl(relative_setting,	ref btn_ok,			"OKButton",		0);

		Transform relative_out_setting = NkUtil.GetChildNoRecursive(UIObject.transform, "OutSetting");
		BindControl(relative_out_setting,	ref btn_out,	"OutButton",	0);
	}
	public override void BindUIEvents()
	{
		BindEvent( btn_ok,			OnClick_OK);
		BindEvent( btn_close,		OnClick_Close );
		BindEvent( btn_out,			OnClick_OUT);

		BindEvent( toggle_master,	OnToggle_Master );
		BindEvent( toggle_submaster,OnToggle_SubMaster );
		BindEvent( toggle_leader,	OnToggle_Leader );
		BindEvent( toggle_member,	OnToggle_Member );
		BindEvent( toggle_new,		OnToggle_New );
	}

	//------------------------------------------------------
	// 버튼 클릭
	//------------------------------------------------------
	NewGuildMember	working_guildMember = null;

	/// <summary>
	/// Maps a rank to its toggle; any rank outside the five listed is logged and yields null.
	/// </summary>
	UIToggle get_toggle_by_rank(GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK memberRank)
	{
		switch(memberRank)
		{
			case NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER:
				return toggle_master;

			case NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER:
				return toggle_submaster;

			case NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_LEADER:
				return toggle_leader;

			case NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MEMBER:
				return toggle_member;

			case NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_NEW:
				return toggle_new;

			default:
				NDebug.LogError("not defined rank : {0}", memberRank);
				return null;
		}
	}
	public void SetGuildMember(NewGuildMember guildMember)
	{
		working_guildMember = guildMember;

		// 승계
		UIToggle toggle = get_toggle_by_rank( guildMember.GetRank() );
		toggle.value	= true;

		// 권환
		NewGuildMember myInfo = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID( NrTSingleton<CUser>.Instance.UID );
		// Viewer ranks other than master, submaster and leader match no case, so the buttons keep
		// whatever enabled state they already had.
		switch( myInfo.GetRank() )
		{
			case NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER:
			{
				// A master may pick master only when the target is the submaster, so a handover
				// always goes to the submaster.
				btn_master.isEnabled	= (guildMember.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER);
				btn_submaster.isEnabled = true;
				btn_leader.isEnabled	= true;
				btn_member.isEnabled	= true;
				btn_new.isEnabled		= true;
			}
			break;

			case NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER:
			{
				btn_master.isEnabled	= false;
				btn_submaster.isEnabled	= false;
				btn_leader.isEnabled	= true;
				btn_member.isEnabled	= true;
				btn_new.isEnabled		= true;
			}
			break;

			case NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_LEADER:
			{
				btn_master.isEnabled	= false;
				btn_submaster.isEnabled	= false;
				btn_leader.isEnabled	= false;
				btn_member.isEnabled	= true;
				btn_new.isEnabled		= true;
			}
			break;
		}

		// 신입 길드원만 신입 설정 가능
		toggle_new.gameObject.SetActive( guildMember.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_NEW );
		if( guildMember.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_NEW)
		{
			// A new member stays locked while now is at or before join date plus the manager's
			// newbie limit. For example, joined at 1000 with a limit of 500, the rank is locked
			// through time 1500: only the new button stays enabled, overriding the viewer-based
			// settings above.
			bool		isNewMember		= PublicMethod.time() <= (guildMember.GetJoinDate() + NrTSingleton<NewGuildManager>.Instance.GetNewbieLimitTime());
			if( isNewMember )
			{
				btn_master.isEnabled	= false;
				btn_submaster.isEnabled	= false;
				btn_leader.isEnabled	= false;
				btn_member.isEnabled	= false;
				btn_new.isEnabled		= true;
			}
		}

		// Showing or hiding toggle_new changes the grid's visible children, so the grid is told to
		// lay itself out again.
		m_grid_toggle.repositionNow = true;
	}

	//------------------------------------------------------
	void send_gs_newguild_member_change_rank_req(NewGuildDefine.eNEWGUILD_MEMBER_RANK changeRank)
	{
		GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ send_packet = new GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ();
		send_packet.i64PersonID_ChangeRank	= working_guildMember.GetPersonID();
		// The rank travels as a single byte, so the enum value is narrowed to byte.
		send_packet.i8NewRank				= (byte)changeRank;

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ, send_packet);
	}

	void OnClick_Close()
	{
		Close();
	}

	void OnClick_OK()
	{
		// 설정된 rank
		NewGuildDefine.eNEWGUILD_MEMBER_RANK memberRank = 0;
		if(toggle_master.value)	{
			memberRank = NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER;
		} else if( toggle_submaster.value ) {
			memberRank = NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER;
		} else if( toggle_leader.value ) {
			memberRank = NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_LEADER;
		} else if( toggle_member.value ) {
			memberRank = NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MEMBER;
		} else if( toggle_new.value ) {
			memberRank = NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_NEW;
		}

		// 승계된 rank
		if( memberRank != working_guildMember.GetRank() )
		{
			// Only a master handover asks first; the chosen rank goes into the box's user data as
			// its number and comes back in on_change_master_yes.
			if( memberRank == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER)
			{
				string msg			= ValtaNix.NTextManager.Instance.GetText("Interface", "139");					// [길드] 길드 마스터 변경
				string message		= ValtaNix.NTextManager.Instance.GetText("Interface", "151");					// {0} 님에게 길드 마스터를 승계하시겠습니까?
				string userdata		= string.Format("{0}", (byte)memberRank);

				NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1, on_change_master_yes, null, msg, message, userdata  );
				NrTSingleton<MessageBox>.Instance.ActiveCloseButton( MessageBox.Type.MESSAGEBOX_TYPE1, false );
			}
			else
			{
				// 패킷보냄
				send_gs_newguild_member_change_rank_req( memberRank );
			}
		}

		// The form closes right away in every branch, even while the confirmation box is still
		// open; the later callback still relies on working_guildMember.
		Close();
	}
	
	void OnClick_OUT()
	{
		string strMsg		= ValtaNix.NTextManager.Instance.GetText("Interface", "138");					// 길드 강퇴
		string strMessage	= ValtaNix.NTextManager.Instance.GetText("Interface", "150");					// '{Param}' 님을 길드에서 강제 탈퇴 시키겠습니까?
		string strMsg2		= string.Empty;

		// Fills the Param placeholder in the confirmation text with the target's character name.
		NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strMsg2, strMessage,
														"Param", working_guildMember.GetCharName() );

		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1, on_dischage_member, null,
													  strMsg, strMsg2);
	}
	/// <summary>
	/// Runs when the expel box is confirmed; the user data is not read.
	/// </summary>
	void on_dischage_member(string userdata)
	{
		GS_NEWGUILD_MEMBER_DISCHARGE_REQ sendPacket = new GS_NEWGUILD_MEMBER_DISCHARGE_REQ();
		sendPacket.i64DischargePersonID		= working_guildMember.GetPersonID();
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_DISCHARGE_REQ, sendPacket );		
	}
	void on_change_master_yes(string userdata)
	{
		// userdata is the rank number written in OnClick_OK and holds no commas, so the first
		// field parses back to that same rank.
		string[] arrTemp					= userdata.Split(',');
		NewGuildDefine.eNEWGUILD_MEMBER_RANK rank	= (NewGuildDefine.eNEWGUILD_MEMBER_RANK)int.Parse( arrTemp[0] );

		// 패킷보냄
		send_gs_newguild_member_change_rank_req(rank);
	}

	//------------------------------------------------------
	void OnToggle_Master()
	{
		// Toggle events also fire on untick, so only the newly ticked toggle is acted on.
		if( UIToggle.current.value == false ) return;

		// 서브 마스터가 아니면 그대로 둔다
		if(working_guildMember.GetRank() != NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER)		return;

		// 마스터 승계 버튼을 클릭했을 때는, 여기서 아무것도 안한다.
		// OK 버튼 누를때는 마스터 승계
	}
	void OnToggle_SubMaster()
	{
		if( UIToggle.current.value == false ) return;

		// 변경되었을 경우에만
		bool isChange = !(working_guildMember.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER);
		if(isChange)
		{
			// 서브 마스터가 이미 있으면 변경 불가능
			if( NrTSingleton<NewGuildManager>.Instance.GetMemberNumByRank(NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER) >= 1 )
			{
				GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("Notify", "182"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);

				UIToggle fai = get_toggle_by_rank( working_guildMember.GetRank() );
				fai.value	 = true;
			}
		}
	}
	/// <summary>
	/// The leader, member and new handlers only ignore unticks; the chosen rank is read later in
	/// OnClick_OK.
	/// </summary>
	void OnToggle_Leader()
	{
		if( UIToggle.current.value == false ) return;
	}
	void OnToggle_Member()
	{
		if( UIToggle.current.value == false ) return;
	}
	void OnToggle_New()
	{
		if( UIToggle.current.value == false ) return;
	}
}
