/*
 * Handles game packets sent by the server. Each static handler reads its packet from the
 * NkDeserializePacket, writes the values into shared singletons such as CUser, CTerritory,
 * Inventory, ChatManager and MailDetector, and then refreshes any UI forms it finds. Several
 * handlers read further records from the same deserializer after the header packet, so the number
 * and order of those reads must match the packet's count fields. Mail and hunt handlers compare
 * the new server totals with the values held locally before overwriting them, and use the
 * difference for sounds, messages and analytics events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PROTOCOL
{
	partial class NrReceiveGame
	{
		/// <summary>
		/// Updates cash and the purchase history totals, refreshes any of three cash dialogs that
		/// are found, and reports spent cash as an event when the scene is BATTLE or PVP.
		/// </summary>
		public static void GS_CASH_BUY_SET_ACK (NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_CASH_BUY_SET_ACK info = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CASH_BUY_SET_ACK>();

			// Read before SetCash runs so the drop can be measured at the end of the method.
			int prev_cash = NrTSingleton<CUser>.Instance.Cash;
			NrTSingleton<CTerritory>.Instance.SetCash(info.CurCash);
			NrTSingleton<CUser>.Instance.HistoryBuyTotalCash = info.HistoryTotalCash; 
			NrTSingleton<CUser>.Instance.HistoryBuyTotalMoney = info.HistoryTotalMoney;


			// Each dialog is only refreshed when the lookup returns something, so a form that is
			// not open is skipped.
			BuildSelectDlg dlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New4");
			if (null != dlg)
			{
				dlg.UpdateGMCashMoneyInfo();
			}

			PVP_BuildSelectDlg pvp_dlg = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>("PVP_BuildSelect_New2");
			if (pvp_dlg)
			{
				pvp_dlg.UpdateWindow();
			}

			PVP_MainUIDlg pvp_main_dlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if (pvp_main_dlg)
			{
				pvp_main_dlg.UpdateCash();
			}

			// Only a decrease is reported. For example, prev_cash 500 and CurCash 350 give 150,
			// which is sent as -150. A gain or no change sends nothing, and so does any scene
			// other than BATTLE or PVP.
			if (0 < prev_cash-info.CurCash) {
				if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE) {
					// The difference is widened to long and negated, so consumption is always sent
					// as a negative amount.
					NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", -(long)(prev_cash-info.CurCash));
				}
				else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP) {
					NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "pvpmode", -(long)(prev_cash-info.CurCash));
				}
			}
		}
		/// <summary>
		/// Overwrites rice, tree, score and protect time from the notify, then sets IsAttackAlram
		/// to true.
		/// </summary>
		public static void GS_USERINFO_REFRESH_NFY (NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_USERINFO_REFRESH_NFY info = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_USERINFO_REFRESH_NFY>();
			
			NrTSingleton<CTerritory>.Instance.SetRice(info.Rice);
			NrTSingleton<CTerritory>.Instance.SetTree(info.Tree);
			NrTSingleton<CTerritory>.Instance.SetScore( info.Score );			
			NrTSingleton<CTerritory>.Instance.SetGuardTime(info.ProtectTime);
			// Called once after all four setters, so the resource bar is redrawn with the complete
			// new set of values.
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

            NrTSingleton<CUser>.Instance.IsAttackAlram = true;
		}

		/// <summary>
		/// Only the header is read here. The count and the same deserializer are passed on so
		/// RankingManager reads the ranking entries that follow in the stream.
		/// </summary>
		public static void GS_FRIENDRANKING_ACK (NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_FRIENDRANKING_ACK info = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIENDRANKING_ACK>();
			
			NrTSingleton<RankingManager>.Instance.OnReceived_FriendRanking((int)info.count, kDeserializePacket);			
		}

		/// <summary>
		/// Stores the login ID and auth key, then either skips patching or starts MonoPatch with
		/// the packet's session id.
		/// </summary>
		public static void GS_PATCH_START_NFY (NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PATCH_START_NFY info = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PATCH_START_NFY>();

			// Patch
			string strUserLoginID;
			// The login ID is UTF-8 encoded and then base64 encoded before it is saved. For
			// example, "ab" becomes the bytes 0x61 0x62, which encode to "YWI=".
			strUserLoginID = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID()));
			
			PlayerPrefs.SetString("newuserid",strUserLoginID);
			// The same TKString.NEWString conversion of Authkey goes to PlayerPrefs and to
			// LoginStageWorker, so both hold the same key.
			PlayerPrefs.SetString("AuthKey",TKString.NEWString(info.Authkey));
			NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(TKString.NEWString(info.Authkey));

			bool patch_skip = false;
			
			// Patching is skipped when it is disabled or has already completed.
			if (MonoPatch.b_UsePatch == false || MonoPatch.patch_completed == true) {
				patch_skip = true;
				NDebug.Log("patch_skip = true");
			}

			if (patch_skip == true) {
                // In the login scene a skipped patch moves straight to preloading. In any other
                // scene it reports the asset bundles as completed instead.
                if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.LOGIN){
                    NrTSingleton<LoginStageWorker>.Instance.PreLoad_Start();
				}
                else {  // change acc    
                    NrTSingleton<LoginStageWorker>.Instance.send_assetbundle_completed();                    
				}
				// Returning here keeps OnPatch from running when the patch is skipped.
				return;
			}
			
			// Reached only when patching is enabled and not yet completed.
			MonoPatch.OnPatch(info.i16SSNID);
			NDebug.Log("GS_PATCH_START_NFY");
		}

		/// <summary>
		/// Overwrites the user's PVP grade and grade group with the server values.
		/// </summary>
		public static void GS_PVP_GRADEGROUP_SET_NFY(NkDeserializePacket kDeserializePacket )
		{			
			PROTOCOL.GAME.GS_PVP_GRADEGROUP_SET_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GRADEGROUP_SET_NFY>();

			NrTSingleton<CUser>.Instance.Grade = packet.grade;
			NrTSingleton<CUser>.Instance.GradeGroup = packet.gradegroup;			
		}
		
		public static void GS_CAMPUNITPLAN_GENERAL_SET_ACK( NkDeserializePacket kDeserializePacket )
		{	
			PROTOCOL.GAME.GS_CAMPUNITPLAN_GENERAL_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CAMPUNITPLAN_GENERAL_SET_ACK>();
			// A non-zero Result leaves the camp state untouched.
			if( packet.Result != 0 )
				return;
			
			// The camp/unit-kind pairs are stored before either branch below uses them.
			NrTSingleton< CampUnitPlan >.Instance.SetCampGeneralInfo( packet.campid1, packet.unitkind1, packet.campid2, packet.unitkind2 );	
			
			// A positive user_saved shows a system message, refreshes the ControlGeneral form and
			// repositions camp units. Otherwise the matching units are moved between buildings
			// locally.
			if (0 < packet.user_saved) {
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "303"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
				// The form returned by GetUIForm is used directly, without a null check.
				ControlGeneralNewDlg frag = UIFormManager.Instance.GetUIForm<ControlGeneralNewDlg>("ControlGeneral_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
				frag.UpdateUI();
				NrTSingleton< CTerritory >.Instance.RepositionCampUnit();
			}
			else {		
				// Maps each camp id to its unit kind and skips ids of zero or below. The two ids
				// must differ when both are positive, because Dictionary.Add throws on a repeated
				// key.
				Dictionary< long, int > dic = new Dictionary< long, int >();
				if( packet.campid1 > 0 )
					dic.Add( packet.campid1, packet.unitkind1 );
				
				if( packet.campid2 > 0 )
					dic.Add( packet.campid2, packet.unitkind2 );
				
				foreach( KeyValuePair< long, int > kv in dic )
				{					
					long buildingIdx = kv.Key;
					int soldierKind = kv.Value;
					CTerritoryUnitGroup unitGroup = NrTSingleton< CTerritory >.Instance.GetUnitGroup(soldierKind);
					if (unitGroup == null)
						continue;
					List< CTerritoryUnit > unitList = unitGroup.GetUnitList();
					if( unitList.Count <= 0 )
						continue;
					
					// Only the first unit in the group is moved. It is taken out of its current
					// camp and placed into the building named by the key.
					CTerritoryUnit unit = unitList[0];
					CTerritoryBuilding building = unit.GetCamp();
					if( building == null )
						continue;
					
					// The old building is read from the unit before ResetCamp runs, so the unit is
					// removed from the camp it was actually in.
					building.GetCampData().Remove( unit );
					unit.ResetCamp();
					
					// The building lookup result is used without a null check.
					CTerritoryBuilding newBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding( buildingIdx );
					newBuilding.SetCampUnit( unit, false, true );
				}
			}					
		}
		
		/// <summary>
		/// Clears the inventory, then reads itemnum ITEM_INFO records that follow the header and
		/// stores each one. An itemnum of zero leaves the inventory empty.
		/// </summary>
		public static void GS_GM_ITEM_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_GM_ITEM_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GM_ITEM_SET_ACK>();
			
			NrTSingleton<Inventory>.Instance.Clear();
				
			for( int i=0 ; i < packet.itemnum ; ++i )
			{
				PROTOCOL.COMMON.ITEM_INFO kFriendInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.ITEM_INFO>();
				NrTSingleton<Inventory>.Instance.SetItem(kFriendInfo.ItemKind, kFriendInfo.ItemLevel, kFriendInfo.ItemNum);
			}
		}

		public static void GS_ITEM_USE_ACK( NkDeserializePacket kDeserializePacket )
		{
			// The packet is read and its Result checked, but neither branch changes any state.
			PROTOCOL.GAME.GS_ITEM_USE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ITEM_USE_ACK>();

			if (packet.Result != 0)
			{
				return;
			}

		}
		
		/// <summary>
		/// Builds a chat entry from the sender fields and drops it if Parse_TextKey fails.
		/// Otherwise it adds the entry to the list, updates counters and renders it.
		/// </summary>
		public static void GS_CHAT_ACK(NkDeserializePacket kDeserializePacket)
		{	
			PROTOCOL.GAME.GS_CHAT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHAT_ACK>();

			ChatManager.tChatInfo info = new ChatManager.tChatInfo();
			info.UserID = packet.SenderUID;
			info.UserName = packet.SenderName;
			info.szMsg = packet.Msg;
			info.iTime = packet.iTime;
			info.iType = packet.ChatType;

			// The entry is passed by ref so the parsers can rewrite its fields before it is
			// listed.
			if( !ChatManager.Instance.Parse_TextKey( ref info ) )
				return;

			ChatManager.Instance.Parse_Notify( ref info );

			ChatManager.Instance.AddChatList( info );

			// Messages from other users raise the guild chat check count, unless the chat mode is
			// CM_FULL.
			if(  info.UserID !=  NrTSingleton<CUser>.Instance.UID  
				&& ChatManager.Instance.ChatMode != ChatManager.eChatMode.CM_FULL)
			{
				ChatManager.Instance.IncreaseGuildChatCheckCnt();
			}

			// Guild messages never reach RenderCurrentChat here. For other types the condition
			// reduces to "the view is CT_ALL or matches the message type".
			if( info.iType != (int)ChatManager.eChatType.CT_GUILD )
			{
				if( ( info.iType == (int)ChatManager.Instance.ChatViewType 
						&& ChatManager.Instance.ChatViewType != ChatManager.eChatType.CT_ALL )
					||
					ChatManager.Instance.ChatViewType == ChatManager.eChatType.CT_ALL)
				{
					bool bUsedCustomKeyBoard = false;
					bUsedCustomKeyBoard = CustomKeyboardManager._instance.IsActive();		
					// The argument is true when the user sent the message or the custom keyboard
					// is active.
					ChatManager.Instance.RenderCurrentChat(NrTSingleton<CUser>.Instance.UID == info.UserID  ||  bUsedCustomKeyBoard);
				}
			}
	
			// Runs for every message that passed Parse_TextKey, including guild messages.
			ChatManager.Instance.RenderCustomChatInfo(info);
		}
		
		/// <summary>
		/// Checks the three monster slots of a hunt group. It asks the server to destroy the group
		/// when every slot fails the same check, and otherwise adds the group to the territory.
		/// </summary>
		public static void GS_HUNT_GROUP_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_HUNT_GROUP_INFO_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_HUNT_GROUP_INFO_NFY>();

			int count_by_bellman =0, count_by_zombi=0;
			// count_by_bellman counts slots whose unit info is missing or whose Type is not 7.
			// count_by_zombi counts slots with num of zero or below.
			for (int i = 0; i < 3; i++)
			{
				int kind = packet.MONSTER_KIND[i];
				int level = packet.MONSTER_LEVEL[i];
				int num = packet.MONSTER_NUM[i];

				BaseTable.NrUnitInfo kInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level);

				if (kInfo == null || kInfo.Type != 7)
					count_by_bellman++;

				if (num <= 0)
					count_by_zombi++;
			}
			// Destroy is sent only when all three slots fail the same check. For example, counts
			// of zero {0,0,0} give count_by_zombi 3, so the group is destroyed. One slot with a
			// bad type and two empty slots give 1 and 2, so the group is still added.
			if (3 <= count_by_bellman || 3 <= count_by_zombi)
			{
				PROTOCOL.GAME.GS_HUNT_DESTROY_GROUP_REQ send = new PROTOCOL.GAME.GS_HUNT_DESTROY_GROUP_REQ();
				send.GROUP_IDX = packet.GROUP_IDX;					
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_HUNT_DESTROY_GROUP_REQ, send);
			}
			else
			{
				// All three slots are copied, so the MonsterKind, MonsterLevel and MonsterNum
				// arrays must each hold at least three entries.
				PROTOCOL.COMMON.HUNT_GROUP_INFO info = new PROTOCOL.COMMON.HUNT_GROUP_INFO();
				info.GroupKind = packet.GROUP_KIND;
				for (int i = 0; i < 3; i++)
				{
					info.MonsterKind[i] = packet.MONSTER_KIND[i];
					info.MonsterLevel[i] = packet.MONSTER_LEVEL[i];
					info.MonsterNum[i] = packet.MONSTER_NUM[i];
				}
				NrTSingleton<CTerritory>.Instance.AddHuntUnit(packet.GROUP_IDX, info);
			}
		}

		public static void GS_HUNT_DESTROY_GROUP_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_HUNT_DESTROY_GROUP_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_HUNT_DESTROY_GROUP_NFY>();

			// Removes the group named in the notify from the territory.
			NrTSingleton<CTerritory>.Instance.RemoveHuntUnit(packet.GROUP_IDX);
		}

		public static void GS_HUNT_ITEM_ADD_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_HUNT_ITEM_ADD_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_HUNT_ITEM_ADD_ACK>();
			
			if (packet.result != 0)
			{
				return;
			}
			
			// The gain is taken before SetItemNum overwrites the count. For example, holding 4
			// with itemcount 7 gives num 3, and that number is shown in the message.
			int num = packet.itemcount - NrTSingleton<Inventory>.Instance.GetItemNum(packet.itemkind, 1);

			NrTSingleton<Inventory>.Instance.SetItemNum(packet.itemkind, 1, packet.itemcount);

			BaseTable.NrItemInfo kInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(packet.itemkind, 1);
			// The message is shown only when the item table knows the kind at level 1. The count
			// has already been updated either way.
			if( null != kInfo )
			{
				string resultMsg = ValtaNix.NTextManager.Instance.GetText("System", "176");
				string szMsg = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref szMsg, resultMsg, "param", kInfo.ITEM_NAME, "param1", num );
				GlobalFunc.SetSystemMessage(szMsg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			}
		}

		/// <summary>
		/// Removes the hunt group, reads recordcount HuntRecord entries that follow the header, and
		/// starts the hunt on HunterDlg with them.
		/// </summary>
		public static void GS_HUNT_START_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_HUNT_START_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_HUNT_START_ACK>();
			
			NrTSingleton<CTerritory>.Instance.RemoveHuntUnit(packet.groupidx);
			
			List<Simulator.HuntRecord> record_list = new List<Simulator.HuntRecord>();
			for (int i = 0; i < packet.recordcount; i++)
			{
				Simulator.HuntRecord record = kDeserializePacket.GetPacket<Simulator.HuntRecord>();
				record_list.Add(record);
			}

			HunterDlg Dlg = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName, "UI Root (2D)", TsLoadRequest.LoadType.None);
			Dlg.hunt_start(record_list);
			// isWin is stored on the dialog after hunt_start. The keeper take-out handler reads it
			// later to open the result dialog.
			Dlg.isWin = packet.isWin;
		}
		
		/// <summary>
		/// Converts the server's new reward totals into gains, shows each gain on both hunt
		/// dialogs, then stores the totals.
		/// </summary>
		public static void GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK>();
			
			HunterDlg Dlg = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName, "UI Root (2D)", TsLoadRequest.LoadType.None);
			HuntResultDlg huntResultDlg = UIFormManager.Instance.GetUIForm<HuntResultDlg>(HuntResultDlg.PrefabName, "UI Root (2D)", TsLoadRequest.LoadType.None);
			
			huntResultDlg.reward_list_clear();

			string resultMsg = ValtaNix.NTextManager.Instance.GetText("System", "431");
			
			
			// Five fixed reward slots are checked. A slot whose kind is not in the item table is
			// skipped and its count is not stored.
			for (int i = 0; i < 5; i++)
			{
				BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(packet.itemkind[i]);
				if (null == item)
				{
					continue;
				}

				string szMsg = string.Empty;
				// The gain is computed from the inventory count before SetItem runs at the end of
				// the iteration. For example, holding 2 with itemnum 5 shows 3 on both dialogs.
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref szMsg, resultMsg, "param1", item.ITEM_NAME, "param", packet.itemnum[i] - NrTSingleton<Inventory>.Instance.GetItemNum(packet.itemkind[i], 1) );
				Dlg.set_record_reward(szMsg);
				
				huntResultDlg.add_reward_item(packet.itemkind[i], packet.itemnum[i] - NrTSingleton<Inventory>.Instance.GetItemNum(packet.itemkind[i], 1));

				// Must come after both gain calculations above, or each would see the new total
				// and show zero.
				NrTSingleton<Inventory>.Instance.SetItem(packet.itemkind[i], 1, packet.itemnum[i]);
			}

			// Horses follow the same pattern. The gain is taken from the territory horse count
			// before set_horse_num overwrites it.
			if (packet.horsenum > 0)
			{
				string szMsg = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref szMsg, resultMsg, "param1", "말", "param", packet.horsenum - NrTSingleton<CTerritory>.Instance.get_horse_num() );
				Dlg.set_record_reward(szMsg);
				
				huntResultDlg.add_reward_item(GameDef.ITEM_KIND_HORSE, packet.horsenum - NrTSingleton<CTerritory>.Instance.get_horse_num());

				NrTSingleton<CTerritory>.Instance.set_horse_num(packet.horsenum);
			}
			
			// Opens with the isWin value that GS_HUNT_START_ACK stored on HunterDlg.
			huntResultDlg.Open(Dlg.isWin);
			huntResultDlg.update_reward();
		}

		/// <summary>
		/// A Result of 0 shows a success message with the recipient's name. Results -1 and -90 each
		/// get their own message, and any other non-zero Result falls to a third message.
		/// </summary>
		public static void GS_MAILBOX_SEND_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAILBOX_SEND_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_SEND_ACK>();
			
			if (packet.Result != 0)
			{
				if (packet.Result == -1)
				{	// BlockUser
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "306"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
				}
				else if (packet.Result == -90)
				{	// SessionOut
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "307"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
				}
				else
				{	// NonExistUser
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "308"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
				}
			}
			else
			{	// SendOK
				string resultMsg = ValtaNix.NTextManager.Instance.GetText("System", "309");
				string szMsg = string.Empty;
				string name = TKString.NEWString(packet.CharName_Recv);
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref szMsg, resultMsg, "param", name );
				GlobalFunc.SetSystemMessage(szMsg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			}
		}
		
		public static void GS_MAILBOX_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAILBOX_LIST_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_LIST_GET_ACK>();

			if (0 == packet.Result) {
				// TotalMailNum, not the number of records read, is the count passed to
				// MailDetector and every dialog.
				int count = packet.TotalMailNum;
				
				// Only Type 0 reads the MAILBOX_INFO records. For other types those records stay
				// unread in the stream.
				if (0 == packet.Type) {
					Dictionary<long, PROTOCOL.COMMON.MAILBOX_INFO> mail_list = new Dictionary<long, PROTOCOL.COMMON.MAILBOX_INFO>();
					for (int i=0; i < packet.MailBoxNum; ++i) {
						PROTOCOL.COMMON.MAILBOX_INFO mailbox = kDeserializePacket.GetPacket<PROTOCOL.COMMON.MAILBOX_INFO>();
						if (null == mailbox) {
							continue;
						}
						// When a MailID repeats, the first entry is kept. Null entries are skipped
						// but still use up one iteration of MailBoxNum.
						if (mail_list.ContainsKey(mailbox.MailID)) {
							continue;
						}
						mail_list.Add(mailbox.MailID, mailbox);
					}

					MailBoxDlg mailbox_list_dlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
					if (null != mailbox_list_dlg) {
						mailbox_list_dlg.SetMailBoxList(count, mail_list);
					}
				}
				
				//MailNote 상태정보를 업데이트한다.
				NrTSingleton<CUser>.Instance.AddActionFlag( packet.ActionFlag );
				
				//새로온 메일 갯수를 업데이트한다.
				NrTSingleton<MailDetector>.Instance.setMailNum(count);
				
				//메인메뉴에 새로운 메일 갯수를 표시한다
				MainDlg mainDlg = UIFormManager.Inst.FindUIForm<MainDlg>("yMainUI_New6");
				if (null != mainDlg) {
					mainDlg.ShowGetMailCount(count);
				}
				
				//사이드 메뉴에 새로운 메일 상태를 표시한다
				SubMainDlg subMainDlg = UIFormManager.Inst.FindUIForm<SubMainDlg>("Menu");
				if (null != subMainDlg) {
					subMainDlg.ShowMailAvailable(count);
				}	

				PVP_MainUIDlg pvp_main_dlg = UIFormManager.Inst.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
				if (pvp_main_dlg)
				{
					pvp_main_dlg.ShowGetMailCount(count);
					pvp_main_dlg.ShowMailAvailable(count);
				}
			}
			
			// The loading spinner is hidden whatever the Result was.
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
		}
		
		/// <summary>
		/// On success, opens the mail contents form and fills it with the received mail.
		/// </summary>
		public static void GS_MAILBOX_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAILBOX_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_GET_ACK>();

			if (0 == packet.Result) {
				MailBoxContentsDlg mail_box_contents_dlg = UIFormManager.Instance.OpenUIForm<MailBoxContentsDlg>("MailContents_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
				if (null != mail_box_contents_dlg) {
					mail_box_contents_dlg.SetReceiveContents(packet);
				}
			}
		}
		
		/// <summary>
		/// Compares the server's new totals with the local values to pick sounds and events, then
		/// overwrites cash, exploit, rice, tree, items and units and refreshes the resource UI.
		/// </summary>
		public static void GS_MAILBOX_APPENDING_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_APPENDING_GET_ACK>();
			
			if (packet.Result != 0)
			{
				return;
			}
			

			//* 재화정보 갱신
			int old_cash = NrTSingleton<CUser>.Instance.Cash;
			// Each positive gain plays a sound when the mail dialog is open. Only a cash gain also
			// sends an inflow event with the amount, so 100 to 130 sends 30.
			if (0 < packet.Cash - old_cash) { 
				MailBoxDlg dlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
				if (null != dlg) {
					AudioManager.Instance.PlayUI(dlg.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);
				}

				NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "inflow", "reward", packet.Cash-old_cash);
			}

			int old_rice = NrTSingleton<CTerritory>.Instance.GetRice();
			if (0 < packet.Rice - old_rice) { 
				MailBoxDlg dlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
				if (null != dlg) {
					AudioManager.Instance.PlayUI(dlg.UIObject, "ETC/UI_SFX_GOLD_USE", AudioManager.ePlayType.OVERLAP);
				}
			}

			// An item gain or an exploit gain shares one sound, and it plays only once even if
			// both rose.
			int old_item_num = NrTSingleton<Inventory>.Instance.GetItemNum(packet.ItemKind, (int)packet.ItemLevel);
			int old_exploit = NrTSingleton<CUser>.Instance.Exploit;
			if (0 < packet.ItemNum - old_item_num
				|| 0 < packet.i32Exploit - old_exploit) {
				MailBoxDlg dlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
				if (null != dlg) {
					AudioManager.Instance.PlayUI(dlg.UIObject, "ETC/UI_SFX_MAIL_ITEM", AudioManager.ePlayType.OVERLAP);
				}
			}

			//* 3.0 의 정보들 갱신(대표적으로 cash, rice, 유닛, 유물, 무기)
			NrTSingleton<CUser>.Instance.Cash = packet.Cash;
			// Cash and exploit are overwritten only after they were compared above, so the earlier
			// differences still used the old values.
			NrTSingleton<CUser>.Instance.Exploit = packet.i32Exploit;

			NrTSingleton<CTerritory>.Instance.SetRice(packet.Rice);
			NrTSingleton<CTerritory>.Instance.SetTree(packet.Tree);	
			
			//* 재화갯신
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			NrTSingleton<CTerritory>.Instance.UpdateUI();
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();


			//아이템인지 검사한다
			BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(packet.ItemKind);
			// The item count is set only when ItemKind is in the item table. ItemCraftDlg is
			// notified in every case.
			if(item != null)
			{			
				NrTSingleton<Inventory>.Instance.SetItemNum(packet.ItemKind, (int)packet.ItemLevel, packet.ItemNum);
			}

			NrTSingleton<ItemCraftDlg>.Instance.on_changed_inventory_item();


			//병력인지 검사한다
			BaseTable.NrUnitInfo unit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(packet.UnitKind);
			if (unit != null)	
			{
				// AddUnit receives the difference from the current count. For example, holding 10
				// with UnitNum 12 adds 2, and a smaller UnitNum gives a negative amount.
				int cur_unit_count = NrTSingleton<CTerritory>.Instance.GetUnitCount(packet.UnitKind);
				NrTSingleton<CTerritory>.Instance.AddUnit(packet.UnitKind, packet.UnitNum - cur_unit_count);

				UnitConditionDlg frag_unit_condition = UIFormManager.Instance.FindUIForm<UnitConditionDlg>("UnitCondition_New2");
				if (null != frag_unit_condition)
				{
					frag_unit_condition.UpdateUnit(UnitConditionDlg.eUnitConditionType.COMMON, packet.UnitKind);
					frag_unit_condition.UpdateUnit(UnitConditionDlg.eUnitConditionType.SPECIAL, packet.UnitKind);
					frag_unit_condition.UpdateUnit(UnitConditionDlg.eUnitConditionType.WEAPON, packet.UnitKind);
					frag_unit_condition.UpdateUnit(UnitConditionDlg.eUnitConditionType.HORSE, packet.UnitKind);
				}
			}

			// Unlike the dialogs above, this uses GetUIForm instead of FindUIForm.
			PVP_MainUIDlg pvp_main_dlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if(pvp_main_dlg != null)
			{
				pvp_main_dlg.UpdateCash();
			}
		}
		
		public static void GS_MAILBOX_HISTORY_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAILBOX_HISTORY_LIST_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_HISTORY_LIST_GET_ACK>();

			if (0 == packet.Result) {
				int count = packet.TotalMailHistoryNum;
				
				// Records are read and the list form is filled only when MailHistoryNum is
				// positive.
				if( 0 < packet.MailHistoryNum )
				{				
					Dictionary<long, PROTOCOL.COMMON.MAILBOX_HISTORY_INFO> mail_list = new Dictionary<long, PROTOCOL.COMMON.MAILBOX_HISTORY_INFO>();
					for (int i=0; i < packet.MailHistoryNum; ++i) {
						PROTOCOL.COMMON.MAILBOX_HISTORY_INFO mailbox_history = kDeserializePacket.GetPacket<PROTOCOL.COMMON.MAILBOX_HISTORY_INFO>();
						if (null == mailbox_history) {
							continue;
						}
						// When a MailID repeats, the first history entry is kept and later ones
						// are dropped.
						if (mail_list.ContainsKey(mailbox_history.MailID)) {
							continue;
						}
						mail_list.Add(mailbox_history.MailID, mailbox_history);
					}
					
					MailBoxDlg mailbox_history_list_dlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
					if (null != mailbox_history_list_dlg) {
						mailbox_history_list_dlg.SetMailBoxHistoryList(count, mail_list);
					}
				}
			}
			
			// The spinner is hidden whatever the Result was.
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
		}
		
		
		
		/// <summary>
		/// Pushes the server's mail count to MailDetector and to each mail indicator found. This is
		/// the same update the list handler makes, but without reading any mail entries.
		/// </summary>
		public static void GS_MAILBOX_COUNT_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAILBOX_COUNT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_COUNT_ACK>();
			
			int count = packet.count;
			
			//새로온 메일 갯수를 업데이트한다.
			NrTSingleton<MailDetector>.Instance.setMailNum(packet.count);
			
			//메인메뉴에 새로운 메일 갯수를 표시한다
			MainDlg mainDlg = UIFormManager.Inst.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mainDlg)
			{
				mainDlg.ShowGetMailCount(count);
			}
			
			//사이드 메뉴에 새로운 메일 상태를 표시한다
			SubMainDlg subMainDlg = UIFormManager.Inst.FindUIForm<SubMainDlg>("Menu");
			if (null != subMainDlg)
			{
				subMainDlg.ShowMailAvailable(count);
			}	
			
			PVP_MainUIDlg pvp_main_dlg = UIFormManager.Inst.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if (pvp_main_dlg)
			{
				pvp_main_dlg.ShowGetMailCount(count);
				pvp_main_dlg.ShowMailAvailable(count);
			}
		}
		
		/// <summary>
		/// On success, opens the mail contents form and fills it with the history entry.
		/// </summary>
		public static void GS_MAILBOX_HISTORY_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_MAILBOX_HISTORY_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_HISTORY_GET_ACK>();
			
			if (0 == packet.Result)
			{
				MailBoxContentsDlg mail_box_contents_dlg = UIFormManager.Instance.OpenUIForm<MailBoxContentsDlg>("MailContents_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
				if (null != mail_box_contents_dlg) 
				{
					mail_box_contents_dlg.SetHistoryContents(packet);
				}
			}				
		}
    }
}
