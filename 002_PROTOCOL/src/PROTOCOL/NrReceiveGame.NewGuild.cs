/*
 * Client handlers for the game server's guild replies and notices. Each static handler takes its
 * packet from the NkDeserializePacket and checks the result code where one is sent. It then
 * updates the shared NewGuildManager, SiegeGuildBattleManager, ChatManager or NewGuildNewsManager
 * singletons and refreshes whichever guild dialogs UIFormManager finds open. Notices come from the
 * Notify text group, with names filled in by CTextParser.ReplaceParam and shown through
 * GlobalFunc.SetSystemMessage. Several packets carry trailing records that are read with further
 * GetPacket calls after the header, in a fixed order that must match the layout the sender writes.
 */
#define _DEBUG
using UnityEngine;
using ValtaNix;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using BaseTable;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Signature every handler in this class matches: it receives the deserializer and reads
		/// its own packet type from it.
		/// </summary>
		public delegate void ReceivePaketFunction( NkDeserializePacket kDeserializePacket );

		/// <summary>
		/// Reply to this client's guild application. Only result 0 changes state, by adding the
		/// applicant record to NewGuildManager. Results 0 and -10 show a notice naming the guild.
		/// 6002 and every other code show a fixed notice without the name.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_APPLY_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_ACK>();
			
			// Converted once up front because both the 0 and -10 branches put it into their
			// notice.
			string guildName = TKString.NEWString( packet.strGuildName );

			if ( packet.i32Result == 0 )
			{
				NrTSingleton<NewGuildManager>.Instance.AddApplicantInfo( packet.ApplicantInfo );

				string text = NTextManager.Instance.GetText( "Notify", "173" , string.Empty );
				string text2 = string.Empty;
				// ReplaceParam builds text2 from the template with the guild name supplied under
				// the key "param"; text2 starts empty and is filled through the ref.
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text2, new object[]{ text, "param", guildName } );

				GlobalFunc.SetSystemMessage( text2 );
	}

			else if ( packet.i32Result == -10 )
		{
				string text = NTextManager.Instance.GetText( "Notify", "174" , string.Empty );
				string text2 = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text2, new object[]{ text, "param", guildName } );

				GlobalFunc.SetSystemMessage( text2 );
	}

			else if ( packet.i32Result == 6002 )
	{
				string text = NTextManager.Instance.GetText( "Notify", "202" , string.Empty );
				GlobalFunc.SetSystemMessage( text );
}

			else
{
				string text = NTextManager.Instance.GetText( "Notify", "175" , string.Empty );
				GlobalFunc.SetSystemMessage( text );
			}
		}

		/// <summary>
		/// Only reads the packet; no manager or dialog state changes.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK>();
		}

		/// <summary>
		/// Answer to a join decision on an applicant. Manager changes are made first, and three
		/// flags record which GuildDlg refreshes are needed. The flags are applied together at the
		/// end, and only if Guild_New4 is open.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_JOIN_ACK( NkDeserializePacket kDeserializePacket )
{
			PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_ACK>();

			// The local player's UID decides whether the decision concerns this client or another
			// member.
			long my_personID = NrTSingleton<CUser>.Instance.UID;
			bool berefresh_member_list = false;
			bool berefresh_apply_list = false;
			bool beAlarm_join = false;

			if ( packet.i32Result == 0 )
			{
				// On success the person leaves the applicant list whether approved or rejected, so
				// the applicant list is always refreshed.
				NrTSingleton<NewGuildManager>.Instance.RemoveApplicant( packet.i64PersonID_NewMember );
				berefresh_apply_list = true;
				
				string text2 = string.Empty;

				if (packet.bApprove > 0)
	{
					berefresh_member_list = true;

					// Approval of someone else: announce the new member by name and add the member
					// record sent in the packet.
					if ( packet.i64PersonID_NewMember != my_personID )
					{
						string text = NTextManager.Instance.GetText( "Notify", "165" , string.Empty );
						
						string text3 = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text3, new object[]{ text, "param", TKString.NEWString( packet.strName_NewMember ) } );

						GlobalFunc.SetSystemMessage( text3 );
						NrTSingleton<NewGuildManager>.Instance.AddMemberInfo( packet.NewGuildMemberInfo );
		}

					else
					{
						// Approval of the local player: the notice names the guild, AddJoin
						// updates the manager, and beAlarm_join later triggers OnGuildJoined.
						string text = NTextManager.Instance.GetText( "Notify", "169" , string.Empty );

						string text3 = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text3, new object[]{ text, "param", TKString.NEWString( packet.strGuildName ) } );

						GlobalFunc.SetSystemMessage( text3 );
						NrTSingleton<NewGuildManager>.Instance.AddJoin();
		
						beAlarm_join = true;
					}
				}
				else
				{
					// A rejection is only announced to the rejected player; for others it only
					// removes the applicant.
					if ( packet.i64PersonID_NewMember == my_personID )
			{
						string text = NTextManager.Instance.GetText( "Notify", "166" , string.Empty );
						
						string text3 = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text3, new object[]{ text, "param", TKString.NEWString( packet.strGuildName ) } );

						GlobalFunc.SetSystemMessage( text3 );
			}
		}

				// Runs after any successful result, once the approval branches are done.
				NrTSingleton< SocialServiceManager >.Instance.AchievementSetting( BaseTable.TableAchievement.eAchievementKind.GUILD_CREATE_OR_JOIN, 1 );

				// The guild war wait dialog, when open, rebuilds its apply list after the
				// membership change.
				Castle_GuildWarDlg waitform = UIFormManager.Instance.FindUIForm<Castle_GuildWarDlg>( Castle_GuildWarDlg.FORM_NAME );
				if (waitform != null)
				{
					waitform.UpdateApplyList();
				}
			}
			else if ( 0 < packet.i64CurGuildID )
			{
				NrTSingleton<NewGuildManager>.Instance.RemoveApplicant( packet.i64PersonID_NewMember );
				berefresh_apply_list = true;
			}



			// Refreshes are deferred to here so each runs at most once, after all manager updates
			// above.
			GuildDlg form = UIFormManager.Instance.FindUIForm<GuildDlg>( "Guild_New4" );
			if ( form != null )
			{
				if ( berefresh_member_list )
				{
					form.OnGuildMemberChanged();
				}
				if ( berefresh_apply_list )
				{
					form.OnGuildApplicantChanged();
				}
				if ( beAlarm_join )
				{
					form.OnGuildJoined();
				}
			}
		}

		/// <summary>
		/// A member left the guild; only result 0 changes anything, and -20 and other failures are
		/// ignored.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_LEAVE_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_MEMBER_LEAVE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_LEAVE_ACK>();

			if ( packet.i32Result == 0 )
			{
				// Local player left: the notice takes the guild name from NewGuildManager, so it
				// must be read before Clear and Leave wipe that state.
				if ( packet.i64PersonID == NrTSingleton<CUser>.Instance.UID )
			{
					string text1 = NTextManager.Instance.GetText( "Notify", "167" , string.Empty );
					
					string text3 = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text3, new object[]{ text1, "param", NrTSingleton<NewGuildManager>.Instance.GetGuildName() } );

					GlobalFunc.SetSystemMessage( text3 );

					NrTSingleton<NewGuildManager>.Instance.Clear();
					NrTSingleton<NewGuildManager>.Instance.Leave();
					// Closes the guild and member news forms, empties chat, and resets the siege
					// manager using the state it currently reports.
					UIFormManager.Instance.CloseUIForm( "Guild_New4" );
					UIFormManager.Instance.CloseUIForm( "Guild_MemberNews2" );
					ChatManager.Instance.ClearChatList();
					MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Clear( MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState() );
		}

				else
				{
					// Another member left: the notice uses the name from the packet, since the
					// member's record is removed just below.
					string text1 = NTextManager.Instance.GetText( "Notify", "167" , string.Empty );

					string text3 = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text3, new object[]{ text1, "param",  TKString.NEWString( packet.strCharName ) } );

					GlobalFunc.SetSystemMessage( text3 );

					NrTSingleton<NewGuildManager>.Instance.RemoveGuildMember( packet.i64PersonID );

					GuildDlg form = UIFormManager.Instance.FindUIForm<GuildDlg>( "" );
					if ( form != null )
						form.OnGuildMemberChanged();
				}

				// *퇴진한 유저는 공성전 신청 목록에서 제거한다*
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.LeaveGuild(packet.i64PersonID);
			}
			else if ( packet.i32Result == -20 )
			{
			}
		}

		/// <summary>
		/// A member was discharged; any non-zero result returns before anything is touched.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_DISCHARGE_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_ACK>();
			
			if ( packet.i32Result != 0 )
				return;
				
			string text = string.Empty;
			
			// Local player discharged: the guild name is read for the notice before Clear and
			// Leave reset NewGuildManager, then chat is emptied.
			if ( packet.i64DischargePersonID == NrTSingleton<CUser>.Instance.UID )
			{
				string text1 = NTextManager.Instance.GetText( "Notify", "183" , string.Empty );
				
				string text3 = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text3, new object[]{ text1, "param", NrTSingleton<NewGuildManager>.Instance.GetGuildName() } );

				GlobalFunc.SetSystemMessage( text3 );

				NrTSingleton<NewGuildManager>.Instance.Clear();
				NrTSingleton<NewGuildManager>.Instance.Leave();
				ChatManager.Instance.ClearChatList();
			}

			else
			{
				// Someone else discharged: remove the record, notify the guild dialog, and close
				// the member news and member settings dialogs if open.
				NrTSingleton<NewGuildManager>.Instance.RemoveGuildMember( packet.i64DischargePersonID );

				GuildDlg form = UIFormManager.Instance.FindUIForm<GuildDlg>( "" );
				if ( form != null )
					form.OnReceived_MemberDischarged();
					
				GuildMemberNewsDlg form1 = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>( "" );
				if ( form1 != null )
					form1.Close();
					
				GuildMemberSettingDlg form2 = UIFormManager.Instance.FindUIForm<GuildMemberSettingDlg>( "" );
				if ( form2 != null )
					form2.Close();
					
				// Only the guild master gets the notice naming the discharged character.
				if ( NrTSingleton<NewGuildManager>.Instance.IsMaster( NrTSingleton<CUser>.Instance.UID ) )
					{
						string text1 = NTextManager.Instance.GetText( "Notify", "186" , string.Empty );
						
						string text3 = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text3, new object[]{ text1, "param", TKString.NEWString( packet.strCharName ) } );

						GlobalFunc.SetSystemMessage( text3 );
					}
			}
		}

		/// <summary>
		/// Rank change reply. Two independent parts can both apply in one packet: the member whose
		/// rank changes and, when i64PersonID_Swap is positive, a second member whose rank is set
		/// to ui8MemberRank_Swap. Both dialogs refresh after the updates.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK>();

			if ( packet.i32Result == 0 )
			{
				string beforeRankText = string.Empty;
				string afterRankText = string.Empty;
				
				string memberName = string.Empty;
				string guildRankName = string.Empty;
				
				//변경되는 멤버
				if ( 0 < packet.i64PersonID_ChangeRank )
				{
					beforeRankText = NrTSingleton<NewGuildManager>.Instance.GetMemberRankText( packet.i64PersonID_ChangeRank );
					// The raw byte from the packet is cast straight to eNEWGUILD_MEMBER_RANK.
					afterRankText = NrTSingleton<NewGuildManager>.Instance.GetRankText( (global::GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.i8NewRank );
					
					NrTSingleton<NewGuildManager>.Instance.ChangeMemberRank( packet.i64PersonID_ChangeRank, (global::GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.i8NewRank );
					// The local player sees a notice with only the new rank; for others the notice
					// carries the member's name as param1 and the rank as param2.
					if ( NrTSingleton<CUser>.Instance.UID ==  packet.i64PersonID_ChangeRank )
					{
						string text1 = NTextManager.Instance.GetText( "Notify", "185" , string.Empty );
					
						string text3 = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text3, new object[]{ text1, "param", NrTSingleton<NewGuildManager>.Instance.GetRankText( (global::GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.i8NewRank )  } );

						GlobalFunc.SetSystemMessage( text3 );
					}
					else
					{
						string memberCharName = string.Empty;
						// The name falls back to an empty string when the member is not found in
						// NewGuildManager.
						NewGuildMember guildMember = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID( packet.i64PersonID_ChangeRank );
						if ( guildMember != null )
							memberCharName = guildMember.GetCharName();
						
						string text1 = NTextManager.Instance.GetText( "Notify", "184" , string.Empty );
					
						string text3 = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam( ref text3, new object[]{ text1, "param1", memberCharName, "param2", NrTSingleton<NewGuildManager>.Instance.GetRankText( (global::GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.i8NewRank ) } );

						GlobalFunc.SetSystemMessage( text3 );
					}
				}
				
				//직위 교체(단장-부단장 교체 등)
				if ( 0 < packet.i64PersonID_Swap )
				{
					beforeRankText = NrTSingleton<NewGuildManager>.Instance.GetMemberRankText( packet.i64PersonID_Swap );
					afterRankText = NrTSingleton<NewGuildManager>.Instance.GetRankText( (global::GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.ui8MemberRank_Swap );

					// The second member's rank is changed without a notice.
					NrTSingleton<NewGuildManager>.Instance.ChangeMemberRank( packet.i64PersonID_Swap, (global::GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK)packet.ui8MemberRank_Swap);
				}

				GuildDlg guildMemberDlg = UIFormManager.Instance.FindUIForm<GuildDlg>( "" );
				if ( guildMemberDlg != null )
					guildMemberDlg.OnGuildMemberChanged();

				GuildMemberNewsDlg newsDlg = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>( "" );
				if ( newsDlg != null )
					newsDlg.OnGuildMemberChanged();

			}
		}

		/// <summary>
		/// Passes both the header and the deserializer to the guild dialog; when Guild_New4 is not
		/// open the handler does nothing further.
		/// </summary>
		public static void GS_NEWGUILD_LIST_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_LIST_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_LIST_ACK>();
			GuildDlg form = UIFormManager.Instance.FindUIForm<GuildDlg>( "Guild_New4" );
			if ( form != null )
				form.OnReceived_GuildList( packet, kDeserializePacket );
		}

		/// <summary>
		/// Full guild snapshot. The siege apply list and NewGuildManager are cleared first, so the
		/// packet replaces earlier data instead of adding to it.
		/// </summary>
		public static void GS_NEWGUILD_INFO_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_INFO_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_INFO_ACK>();
			
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearApplyUserList(); // 공성전 신청 인원 초기화
			NrTSingleton<NewGuildManager>.Instance.Clear();
			NrTSingleton<NewGuildManager>.Instance.AddGuildInfo( packet );
			{
				// The header gives the counts. Member records follow it and are read first, then
				// applicant records, each GetPacket call taking the next record.
				for ( int i = 0; i < packet.i16NumGuildMembers; ++i )
				{
					PROTOCOL.COMMON.NEWGUILDMEMBER_INFO guildMemberInfo;
					guildMemberInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.NEWGUILDMEMBER_INFO>();
					NrTSingleton<NewGuildManager>.Instance.AddMemberInfo( guildMemberInfo );
				}
			}
			{
				for ( int i = 0; i < packet.i16NumGuildApplicants; ++i )
				{
					PROTOCOL.COMMON.NEWGUILDMEMBER_APPLICANT_INFO applicantMemberInfo;
					applicantMemberInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.NEWGUILDMEMBER_APPLICANT_INFO>();
					NrTSingleton<NewGuildManager>.Instance.AddApplicantInfo( applicantMemberInfo );
				}
			}
			// The guild menu badge is recomputed only after members and applicants are loaded,
			// since showMenuNotice reads that data.
			NrTSingleton< MenuNoticeManager >.Instance.set_menu_notice( MenuNoticeManager.eNoticeType.GUILD, NrTSingleton< NewGuildManager >.Instance.showMenuNotice() );
		
			// The flag is set before the request, so later snapshots do not request the guild chat
			// list again.
			if ( !ChatManager.Instance.IsGetGuildChatList )
			{
				ChatManager.Instance.IsGetGuildChatList = true;
				ChatManager.Instance.GetGuildChatList();
			}
		}

		/// <summary>
		/// Forwards the detail packet to Guild_New4 when that dialog is open.
		/// </summary>
		public static void GS_NEWGUILD_DETAILINFO_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_DETAILINFO_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_DETAILINFO_ACK>();

			GuildDlg form = UIFormManager.Instance.FindUIForm<GuildDlg>( "Guild_New4" );
			if ( form != null )
				form.OnReceived_GuildDetailInfo( packet );
		}

		/// <summary>
		/// Only reads the packet; no state changes.
		/// </summary>
		public static void GS_NEWGUILD_OTHERGUILDINFO_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_OTHERGUILDINFO_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_OTHERGUILDINFO_ACK>();
		}

		/// <summary>
		/// Only reads the packet; no state changes.
		/// </summary>
		public static void GS_NEWGUILD_INVITE_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_INVITE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_INVITE_ACK>();
		}

		/// <summary>
		/// Only reads the packet; no state changes.
		/// </summary>
		public static void GS_NEWGUILD_APPLICANT_COUNT_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_APPLICANT_COUNT_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_APPLICANT_COUNT_GET_ACK>();
		}

		/// <summary>
		/// Only reads the packet; no state changes.
		/// </summary>
		public static void GS_NEWGUILD_NAME_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_NAME_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_NAME_ACK>();
		}

		/// <summary>
		/// Only reads the packet; no state changes.
		/// </summary>
		public static void GS_NEWGUILD_DEL_NAME_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_DEL_NAME_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_DEL_NAME_ACK>();
		}

		/// <summary>
		/// Forwards applicant details to Guild_New4 when that dialog is open.
		/// </summary>
		public static void GS_NEWGUILD_APPLICANT_INFO_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_APPLICANT_INFO_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_APPLICANT_INFO_ACK>();
			
			GuildDlg form = UIFormManager.Instance.FindUIForm<GuildDlg>( "Guild_New4" );
		if ( form != null )
			form.OnReceived_ApplicantInfo( packet );
		}



		/// <summary>
		/// Only reads the packet; no state changes.
		/// </summary>
		public static void GS_NEWGUILD_NAME_NFY( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_NAME_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_NAME_NFY>();
		}

		/// <summary>
		/// Only reads the packet; no state changes.
		/// </summary>
		public static void GS_NEWGUILD_MARK_RESET_NFY( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_MARK_RESET_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MARK_RESET_NFY>();
		}

		/// <summary>
		/// Guild board history. i32Cnt board records are read, filtered and sorted by time into a
		/// list for ChatManager. Then i32PlunderResultCnt plunder records are read, and the chat
		/// view is redrawn.
		/// </summary>
		public static void GS_NEWGUILD_BOARD_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_BOARD_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_BOARD_GET_ACK>();
			
			// One slot per record; slots of skipped records are left unset.
			ChatManager.tChatInfo[] tempchatlist = new ChatManager.tChatInfo[packet.i32Cnt];
			
			for ( int i = 0; i < packet.i32Cnt; ++i)
			{
				PROTOCOL.COMMON.NEWGUILD_BOARD_INFO packetNewguilBoardInfo;
				packetNewguilBoardInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.NEWGUILD_BOARD_INFO>();

				ChatManager.tChatInfo tempchat = new ChatManager.tChatInfo();

				tempchat.UserID		= packetNewguilBoardInfo.i64SenderID;
				tempchat.UserName	= packetNewguilBoardInfo.SenderName;
				tempchat.szMsg		= packetNewguilBoardInfo.szMsg;
				tempchat.iTime		= packetNewguilBoardInfo.i64Time;
				tempchat.iType		= packetNewguilBoardInfo.iType;

				// Records that Parse_TextKey rejects are skipped and leave their slot unset.
				if ( !ChatManager.Instance.Parse_TextKey( ref tempchat ) )
					continue;
				
				// Keeps only messages sent at or after the local player's join date in this guild.
				if ( NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID( NrTSingleton<CUser>.Instance.UID ).GetJoinDate() <= tempchat.iTime )
					tempchatlist[i] = tempchat;
				
				// This check runs whether or not the record was kept above. Each message newer
				// than the stored check time increments the guild chat check count.
				if ( ChatManager.Instance.GetGuildChatCheckTime() < tempchat.iTime ) 
					ChatManager.Instance.IncreaseGuildChatCheckCnt();
			}
			
			// Bubble sort by iTime, ascending. Example with times 30,10,20 (i32Cnt 3): the pass
			// for i=1 gives 10,30,20 then 10,20,30, and the pass for i=0 makes no swap. With fewer
			// than two records the loop does not run.
			for ( int i = packet.i32Cnt-2; i>= 0; i-- )
			{
				for ( int j = 0; j <= i; j++ )
				{
					if ( tempchatlist[j].iTime > tempchatlist[j+1].iTime ) 
					{
						ChatManager.tChatInfo tempswap = tempchatlist[j];
						tempchatlist[j] = tempchatlist[j+1];
						tempchatlist[j+1] = tempswap;
					}
				}
			}
			// Only entries with a UserName are handed to ChatManager, which passes over the unset
			// slots.
			for ( int i = 0; i < tempchatlist.Length; i++ )
			{
				if ( tempchatlist[i].UserName == null )
					continue;

				ChatManager.Instance.AddChatList( tempchatlist[i] );
			}
			
			// Plunder results follow the board records in the packet, so they are read only after
			// all i32Cnt board records.
			for ( int i = 0; i < packet.i32PlunderResultCnt; i ++ )
			{
				PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 packetPlunderResult;
				packetPlunderResult = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2>();
				ChatManager.Instance.AddPlunderResultList(packetPlunderResult);
			}
			
			// Clears the start flag, then renders the chat list with all new entries in place.
			ChatManager.Instance.IsStartGuildChatInfo = false;
			ChatManager.Instance.RenderCurrentChatList(true);
		}

		public static void GS_NEWGUILD_CHANGE_LEVEL_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_CHANGE_LEVEL_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_CHANGE_LEVEL_ACK>();
		}

		/// <summary>
		/// Forwards the header and deserializer to the guild dialog if it is open.
		/// </summary>
		public static void GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK>();
			GuildDlg form = UIFormManager.Instance.FindUIForm<GuildDlg>( "" );
			if ( form != null )
				form.OnReceived_MemberDetailInfo( packet, kDeserializePacket );
		}

		/// <summary>
		/// Push message reply; non-zero result returns without changes.
		/// </summary>
		public static void GS_NEWGUILD_SEND_PUSH_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_SEND_PUSH_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_SEND_PUSH_ACK>();
			
			if ( packet.result != 0 )
				return;
				
			// Stores the server's send time and count, shows a fixed notice, and clears the push
			// dialog's input if that dialog is open.
			NrTSingleton<NewGuildManager>.Instance.SetSendPushTime( packet.sendPushTime, packet.sendPushCount );
				
			string text = NTextManager.Instance.GetText( "Notify", "181" , string.Empty );
			GlobalFunc.SetSystemMessage( text );
				
			GuildSendPushDlg form = UIFormManager.Instance.FindUIForm<GuildSendPushDlg>( "guild_sendpush" );
			if ( form != null )
				form.ClearInputMessage();
		}

		/// <summary>
		/// News for one target member. The open news dialog gets the packet first.
		/// NewGuildNewsManager then stores the news and unread count, and the guild dialog is told
		/// only if the stored count changed.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_NEWS_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_GET_ACK>();
			
			GuildMemberNewsDlg form = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>( "" );
			if ( form != null)
				form.onreceived_gs_newguild_member_news_get_ack( packet, kDeserializePacket );
			
			// Captured before the update so the comparison below detects a change.
			long prevNum = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum( packet.targetID );
			NrTSingleton<NewGuildNewsManager>.Instance.OnReceived_targetNews( packet.targetID, packet.unreadNewsNum, kDeserializePacket );
			if ( NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum( packet.targetID ) != prevNum ) //값이 바꼈으면
			{
				GuildDlg guilddlg = UIFormManager.Instance.FindUIForm<GuildDlg>( "" );
				if ( guilddlg != null )
					guilddlg.OnUnreadNewsCountChanged();
			}
			
			// Runs after the manager update so the news dialog shows the new count.
			if ( form != null )
				form.refreshNewsNum();
			
			NrTSingleton< MenuNoticeManager >.Instance.set_menu_notice( MenuNoticeManager.eNoticeType.GUILD, NrTSingleton< NewGuildManager >.Instance.showMenuNotice() );

		}

		/// <summary>
		/// News deletion reply. The loading spinner is hidden for every result, and the menu badge
		/// is recomputed even on failure.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_NEWS_DEL_ACK( NkDeserializePacket kDeserializePacket )
		{
			PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_DEL_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_DEL_ACK>();
			
			GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER, false );
			if ( packet.result == 0 )
			{
				// On success the server's current gold and cash values overwrite the client's.
				NrTSingleton<CTerritory>.Instance.SetRice( packet.cur_gold, null, true);
				NrTSingleton<CTerritory>.Instance.SetCash( packet.cur_cash);

				//보상아이템 지급
				if( 0 < packet.rewardItem.ItemKind )
				{
					NrTSingleton<Inventory>.Instance.SetItem( packet.rewardItem.ItemKind, packet.rewardItem.ItemLevel, packet.rewardItem.ItemNum);
				}
				
				GuildDlg guilddlg = UIFormManager.Instance.FindUIForm<GuildDlg>( "" );
				if ( guilddlg != null)
					guilddlg.OnReceived_Member_News_Del( packet );
					
				GuildMemberNewsDlg form = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>( "" );
				if ( form != null)
					form.onrecevied_gs_newguild_member_news_del_ack( packet );
			}
			
			NrTSingleton< MenuNoticeManager >.Instance.set_menu_notice( MenuNoticeManager.eNoticeType.GUILD, NrTSingleton< NewGuildManager >.Instance.showMenuNotice() );

		}

		/// <summary>
		/// NewGuildNewsManager reads the whole packet itself.
		/// </summary>
		public static void GS_NEWGUILD_NEWS_LIST_GET_ACK( NkDeserializePacket kDeserializePacket )
		{
			NrTSingleton<NewGuildNewsManager>.Instance.OnReceived_NewsLists( kDeserializePacket );
		}
		
		/// <summary>
		/// Guild siege battle application toggled; a byte of 1 means applied and any other value
		/// means not applied.
		/// </summary>
		public static void GS_NEWGUILD_SB_APPLY_SET_ACK( NkDeserializePacket kDeserializePacket )
		{

			PROTOCOL.GAME.GS_NEWGUILD_SB_APPLY_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_SB_APPLY_SET_ACK>();
			
			bool isApply = packet.byIsSiegeBattleApply == 1 ? true : false;
			// NewGuildManager is updated first, then the siege manager, then the wait dialog's
			// list, and finally the notice check.
			NrTSingleton<NewGuildManager>.Instance.SetSiegeBattleApply( isApply );
			
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.OnRecv_GS_NEWGUILD_SB_APPLY_SET_ACK( isApply );

			Castle_GuildWarDlg waitform = UIFormManager.Instance.FindUIForm<Castle_GuildWarDlg>( Castle_GuildWarDlg.FORM_NAME );
			if ( waitform != null)
			{
				waitform.UpdateApplyList();
			}
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
		}

		/// <summary>
		/// One member's siege application toggled; byte 1 means applied, anything else cancelled.
		/// </summary>
		public static void GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK( NkDeserializePacket kDeserializePacket )
		{

			PROTOCOL.GAME.GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK>();

			bool isApply = packet.byIsSiegeBattleApply == 1 ? true : false;

			NrTSingleton<NewGuildManager>.Instance.SetSiegeBattleMemberApply( packet.i64UID, isApply );

			if ( isApply == true)
			{
				// 멤버가 공성전 신청이 되었다면 리스트에 추가
				PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO info = new PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO();
				info.i64UID = packet.i64UID;
				info.szNickName = packet.NickName;
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddApplyGuildMember(info);
			}
			else
			{
				// 해당 멤버가 공성전 신청이 취소된다면 리스트에서 제거
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.DeleteApplyGuildMemeber(packet.i64UID);
			}

			Castle_GuildWarDlg waitform = UIFormManager.Instance.FindUIForm<Castle_GuildWarDlg>( Castle_GuildWarDlg.FORM_NAME );

			if ( waitform != null)
			{
				waitform.UpdateApplyList();
			}

			// The notice check runs only when the toggled member is the local player.
			if ( packet.i64UID == NrTSingleton<CUser>.Instance.UID )
			{
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
			}
		}
	}
}
