/*
 * Handles server packets for PvP free rooms, battle start, market buying and crafting, order
 * sheets and in-battle frame sync. Each handler reads its packet struct from the
 * NkDeserializePacket, writes the result into shared singletons (CPvproom's five user slots,
 * Inventory, ItemMake, CUser, CTerritory), and then refreshes whichever dialog is open. Room
 * handlers always store slot data in CPvproom first and then read it back through GetUserInfo to
 * fill PVP_FreeRoomDlg, so the dialog only ever shows what the room singleton holds.
 * GS_CLIENT_PVP_FRAME_SYNC_NFY reads a batch of nested event headers from the same deserializer
 * and passes each one to the matching handler, which reads its own body next. Those handlers turn
 * the events into simulator messages stamped with the server frame.
 */
using UnityEngine;
using System;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using BaseTable;
using Teldetec.Framework.Stage;

namespace PROTOCOL
{
    internal partial class NrReceiveGame
    {
        /// <summary>
        /// Runs when a user enters a PvP room, either the local user or someone else. Only the
        /// entering user rebuilds the room and opens the room dialog; every client in the room
        /// refreshes its slots and adds a join line to the lobby chat.
        /// </summary>
        public static void GS_PVP_ENTERROOM_NFY(NkDeserializePacket kDeserializePacket)
        {
			// When the client is not already in the PvP stage's scene, it reports the new scene
			// position to the server, clears any previous battle room and reserves the PvP stage.
			// This happens before the result code is checked, so it runs even if entry fails.
			if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.PVP)
			{
				PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY req = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
				// The scene position sent is the PVP_MATCH value, not the PVP value compared
				// above, cast down to a byte for the packet field.
				req.ScenePos = (byte)(Teldetec.Framework.Stage.Scene.Type.PVP_MATCH);
				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, req);

				BattleRoomViewer.IsRTS = false;

				// Dropping the old battle room matters because GS_PVP_LEAVEROOM_NFY and frame sync
				// both decide what to do by checking whether SimBattleStage.battleRoom is null.
				SimBattleStage.battleRoom = null;

				Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new PvPStage());
			}

			// The name-entry dialog is closed on every result, including failures.
			UIFormManager.Instance.CloseUIForm<CharacterNameInsertDlg>(string.Empty);
            PROTOCOL.GAME.GS_PVP_ENTERROOM_NFY kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_ENTERROOM_NFY>();
            // Any nonzero result stops the handler before the room is touched. Only 5500 and 5501
            // show a PvP text message; other nonzero codes return without any message.
            if (kGS_Recv.i32Result != 0)
            {
                if (kGS_Recv.i32Result == 5500)
                {
                    GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", 765), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
                }
                else if (kGS_Recv.i32Result == 5501)
                {
                    GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", 757), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
                }

                return;
            }

            // The room singleton is reset on every successful entry, even for another user
            // joining, so all five slots are written again from this packet straight after.
            NrTSingleton<CPvproom>.Instance.Initialize();
            
            // When the local user is the one entering, the room is created from slot 0's UID and
            // nickname. The ground map kind is passed for both map arguments.
            if (kGS_Recv.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID)
            {
                NrTSingleton<CPvproom>.Instance.CreatePvpRoom(kGS_Recv.i32RoomID, kGS_Recv.SlotInfo[0].UID, TKString.NEWString(kGS_Recv.SlotInfo[0].NickName), kGS_Recv.byBattleType, 1, 1, 1, kGS_Recv.i32GroundMapKind, kGS_Recv.i32GroundMapKind, kGS_Recv.i32MaxRoomUser);
            }

            // The room always has exactly five slots, so SlotInfo must hold at least five entries
            // or the loop throws.
            for (int i = 0; i < 5; ++i)
            {
                NrTSingleton<CPvproom>.Instance.SetUserInfo(kGS_Recv.SlotInfo[i], i);
            }

            // GetUIForm is called with a prefab name and root, so it can load the form. The null
            // branch only logs a warning and skips every UI step, but the room data above is
            // already stored.
            PVP_FreeRoomDlg RoomDlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2", "UI Root (2D)", TsLoadRequest.LoadType.None);

            if (RoomDlg != null)
            {
                // Only the entering user swaps the room list for the room dialog. Other members
                // already have the dialog and only get their slots refreshed below.
                if (kGS_Recv.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID)
                {
                    UIFormManager.Instance.CloseUIForm<PVP_FreeRoomListDlg>(string.Empty);
                    RoomDlg.Open();
                }

                // The new instance is never used; each loop pass replaces it with the stored slot.
                PROTOCOL.COMMON.PVP_USER_INFO PvpUserinfo = new PROTOCOL.COMMON.PVP_USER_INFO();
                for (int i = 0; i < 5; ++i)
                {
                    PvpUserinfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
                    RoomDlg.AddMemberInfo(PvpUserinfo, i);

                    // A slot whose byIsChief equals 1 sets the chief. If more than one slot has
                    // the flag, the last one read wins.
                    if (1 == PvpUserinfo.byIsChief)
                    {
                        RoomDlg.SetChiefUID(PvpUserinfo.UID);
                    }
                }
                RoomDlg.SetGroundMapKind(kGS_Recv.i32GroundMapKind);
                RoomDlg.UpdateUI();

                // The nickname is looked up after SetUserInfo has stored the slots, so the
                // entering user can already be found in the room.
                string name = NrTSingleton<CPvproom>.Instance.GetUserNickName(kGS_Recv.i64EnterUserUID);
                string sysName = ValtaNix.NTextManager.Instance.GetText("Interface", 1552);
                string sysMsg = GlobalFunc.Get_TextMsg("PvP", 769, "username", name);

                ChatManager.tChatInfo subchatinfo = ChatManager.Instance.Add_ChatList_Client((int)ChatManager.eChatType.CT_BATTLELOBBY_NOTIFY, sysName, sysMsg);

                RoomDlg.DisplayChatList(subchatinfo);
            }
            else
            {
                NDebug.LogWarning("PVP_FreeRoomDlg dlg == null");
            }
        }

        /// <summary>
        /// Replaces one slot from the packet, then applies extra work picked by i32RoomChangeType:
        /// 3 closes the slot and posts a chat line, 2 resets ready states, and 8 changes the ground
        /// map. Types 3 and 5 also advance the PvP UI tutorial.
        /// </summary>
        public static void GS_PVP_TYPE_CHANGE_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_TYPE_CHANGE_NFY kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_TYPE_CHANGE_NFY>();

            // The old slot content is read before it is overwritten, so the type 3 chat message
            // can name the user who used to be in that slot.
            PROTOCOL.COMMON.PVP_USER_INFO evictedUser = NrTSingleton<CPvproom>.Instance.GetUserInfo(kGS_Recv.bySlotPos);

            NrTSingleton<CPvproom>.Instance.SetUserInfo(kGS_Recv.userslot, kGS_Recv.bySlotPos);

            // Type 3 closes the slot after the new slot info is stored.
            if (kGS_Recv.i32RoomChangeType == 3)
            {
                NrTSingleton<CPvproom>.Instance.CloseUserSlot(kGS_Recv.bySlotPos);
            }

            if (kGS_Recv.i32RoomChangeType == 2)
            {
                NrTSingleton<CPvproom>.Instance.Init_Ready();
            }

            // FindUIForm only looks up a form that already exists. If the room dialog was never
            // created or is hidden, the UI work is skipped, but the room state above is still
            // updated.
            PVP_FreeRoomDlg RoomDlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");

            if (RoomDlg != null && RoomDlg.Visible)
            {
                // Clicks are re-enabled by passing false before the slots are redrawn.
                RoomDlg.Set_Click_Check(false);
                PROTOCOL.COMMON.PVP_USER_INFO PvpUserinfo = new PROTOCOL.COMMON.PVP_USER_INFO();

                for (int i = 0; i < 5; ++i)
                {
                    PvpUserinfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
                    RoomDlg.SetUserInfo(PvpUserinfo, (byte)i);
                }

                // For type 8, i32SelectIndex is used as the new ground map kind. It is written to
                // both the dialog and CPvproom, and only inside this visible-dialog branch.
                if (kGS_Recv.i32RoomChangeType == 8)
                {
                    RoomDlg.SetGroundMapKind(kGS_Recv.i32SelectIndex);
                    NrTSingleton<CPvproom>.Instance.GroundKind = kGS_Recv.i32SelectIndex;
                }

                // UID > 0 means the slot held a user before this change. Closing an empty slot
                // posts no chat line.
                if (kGS_Recv.i32RoomChangeType == 3 && evictedUser.UID > 0)
                {
                    string sysName = ValtaNix.NTextManager.Instance.GetText("Interface", 1552);      //시스템
                    string name = TKString.NEWString(evictedUser.NickName);
                    string sysMsg = GlobalFunc.Get_TextMsg("PvP", 770, "username", name);

                    ChatManager.tChatInfo subchatinfo = ChatManager.Instance.Add_ChatList_Client((int)ChatManager.eChatType.CT_BATTLELOBBY_NOTIFY, sysName, sysMsg);

                    RoomDlg.DisplayChatList(subchatinfo);
                }

                RoomDlg.UpdateUI();
            }

            // Runs outside the dialog check, so the tutorial advances on types 3 and 5 even when
            // the room dialog is hidden.
            if (kGS_Recv.i32RoomChangeType == 3 || kGS_Recv.i32RoomChangeType == 5)
                NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
        }


        /// <summary>
        /// Replaces all five slots at once from the packet and, if the room dialog exists, rebuilds
        /// its member list and chief. Unlike the type change handler it does not check whether the
        /// dialog is visible.
        /// </summary>
        public static void GS_PVP_FREEROOM_SLOT_CHANGE_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_FREEROOM_SLOT_CHANGE_NFY kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_FREEROOM_SLOT_CHANGE_NFY>();

            for (int i = 0; i < 5; ++i)
            {
                NrTSingleton<CPvproom>.Instance.SetUserInfo(kGS_Recv.SlotInfo[i], i);
            }

            PVP_FreeRoomDlg RoomDlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");

            if (RoomDlg != null)
            {
                PROTOCOL.COMMON.PVP_USER_INFO PvpUserinfo = new PROTOCOL.COMMON.PVP_USER_INFO();
                for (int i = 0; i < 5; ++i)
                {
                    PvpUserinfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
                    RoomDlg.AddMemberInfo(PvpUserinfo, i);

                    if (1 == PvpUserinfo.byIsChief)
                    {
                        RoomDlg.SetChiefUID(PvpUserinfo.UID);
                    }
                }
                RoomDlg.UpdateUI();
            }
        }

        /// <summary>
        /// Starts a battle in one of two ways. If the target channel is the current one, or 0, the
        /// client stays on this server and confirms the move. Otherwise it starts moving to the
        /// given channel. Both paths then record the room ID, chief UID and battle type.
        /// </summary>
        public static void GS_PVP_BATTLESTART_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_BATTLESTART_NFY kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_BATTLESTART_NFY>();

            GameObject obj = GameObject.Find("@MainFrameWork");
            // Reads the current channel from the MainFramework component on the "@MainFrameWork"
            // object.
            MainFramework mainFramework = obj.GetComponent<MainFramework>();

            // A channel ID of 0 counts the same as a match with the current channel.
            if (kGS_Recv.i16MoveChannelID == mainFramework.m_channel || kGS_Recv.i16MoveChannelID == 0)
            {
                // The confirmation sends back the chief UID and room ID from the packet, read from
                // the field named i64ChiedUID.
                PROTOCOL.GAME.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY Req = new PROTOCOL.GAME.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY();
                Req.i64ChiefUID = kGS_Recv.i64ChiedUID;
                Req.i32RoomID = kGS_Recv.i32RoomID;
                SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY, Req);

                Debug.Log("PVP MATCH SERVER - SAME");
            }
            else
            {
                // Auto relogin is turned off before the channel move starts, and
                // GlobalFunc.isMovingServer is set after it.
                NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);

                NrTSingleton<CMovingServer>.Instance.Activity(kGS_Recv.i16MoveChannelID);
                GlobalFunc.isMovingServer = true;

                Debug.Log("PVP MATCH SERVER - DIFF");
            }

            // The room and chief are kept in GlobalFunc on both paths, so a client that changes
            // server still has them once it reconnects.
            GlobalFunc.init_rid = kGS_Recv.i32RoomID;
            GlobalFunc.init_cuid = kGS_Recv.i64ChiedUID;
            NrTSingleton<CPvproom>.Instance.RoomID = kGS_Recv.i32RoomID;

            string strDebug = string.Format("GS_PVP_BATTLESTART_NFY : {0}", (GameDef.E_PVP_BattleType)kGS_Recv.byBattleType);
            DebugMSG.Log(strDebug);

            NrTSingleton<CPvproom>.Instance.BattleType = kGS_Recv.byBattleType;
        }

        /// <summary>
        /// Only Result == 0 has any effect; any other result leaves state and UI untouched. On
        /// success it stores the bought item, updates cash and gold, posts a purchase notice and
        /// refreshes the market.
        /// </summary>
        public static void GS_ITEM_BUY_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ITEM_BUY_ACK kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ITEM_BUY_ACK>();
            if (kGS_Recv.Result == 0)
            {
                // If the item kind is not in the item table, the inventory, daily count and notice
                // are all skipped, but cash, gold and the market still refresh.
                NrItemInfo item_info = NrTSingleton<TableItem>.Instance.Get(kGS_Recv.ItemKind);
                if (item_info != null)
                {
                    NrTSingleton<Inventory>.Instance.SetItem(kGS_Recv.ItemKind, kGS_Recv.ItemLevel, kGS_Recv.ItemNum);
                    NrTSingleton<ItemMake>.Instance.set_daily_item_make_count(kGS_Recv.ItemKind, kGS_Recv.Daily_Item_get_count);

                    string str_item_name = item_info.ITEM_NAME;
                    // Items sold in bundles (SELL_COUNT above 1) have their name wrapped first
                    // with System text 185 through its "param" placeholder. That wrapped name then
                    // fills "ItemName" in text 184.
                    if (1 < item_info.SELL_COUNT)
                    {
                        string str_msg = ValtaNix.NTextManager.Instance.GetText("System", "185");
                        string str_name = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_name, str_msg, "param", item_info.ITEM_NAME);
                        str_item_name = str_name;
                    }

                    string str_market_message = ValtaNix.NTextManager.Instance.GetText("System", "184");
                    string str_message = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_message, str_market_message, "ItemName", str_item_name);
                    GlobalFunc.SetSystemMessage(str_message, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                    // 시스템 메시지에 표시 : ~을(를) 구입 하였습니다.
                }

                NrTSingleton<CUser>.Instance.Cash = kGS_Recv.Cash;
                // The packet's Gold value is passed to SetRice.
                NrTSingleton<CTerritory>.Instance.SetRice(kGS_Recv.Gold);
                NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

                // GetUIForm can load the market form, and its result is used without a null check.
                MarketDlg Market_dlg = UIFormManager.Instance.GetUIForm<MarketDlg>(MarketDlg.PREFNAME, "UI Root (2D)", TsLoadRequest.LoadType.None);

                Market_dlg.UpdateMarket();
            }
        }
        /// <summary>
        /// Works like the buy handler but looks up the made item by kind and level. On success it
        /// also writes back up to three more item kinds listed in the packet, each stored at level
        /// 1.
        /// </summary>
        public static void GS_ITEM_MAKE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ITEM_MAKE_ACK kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ITEM_MAKE_ACK>();

            if (kGS_Recv.Result == 0)
            {
                NrItemInfo item_info = NrTSingleton<TableItem>.Instance.Get(kGS_Recv.MakeItemKind, kGS_Recv.MakeItemLevel);
                if (item_info != null)
                {
                    NrTSingleton<Inventory>.Instance.SetItem(kGS_Recv.MakeItemKind, kGS_Recv.MakeItemLevel, kGS_Recv.MakeItemNum);
                    NrTSingleton<ItemMake>.Instance.set_daily_item_make_count(kGS_Recv.MakeItemKind, kGS_Recv.Daily_Item_get_count);

                    string str_item_name = item_info.ITEM_NAME;
                    if (1 < item_info.SELL_COUNT)
                    {
                        string str_msg = ValtaNix.NTextManager.Instance.GetText("System", "185");
                        string str_name = string.Empty;
                        // Here the bundle template gets SELL_COUNT as "param1" as well as the item
                        // name as "param". The buy handler passes only the name.
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_name, str_msg, "param", item_info.ITEM_NAME, "param1", item_info.SELL_COUNT);
                        str_item_name = str_name;
                    }

                    string str_market_message = ValtaNix.NTextManager.Instance.GetText("System", "189");
                    string str_message = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_message, str_market_message, "ItemName", str_item_name);
                    GlobalFunc.SetSystemMessage(str_message, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                    // 시스템 메시지에 표시 : ~을(를) 제작하였습니다.
                }

                NrTSingleton<CUser>.Instance.Cash = kGS_Recv.Cash;
                NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

                // Exactly three entries are read from ItemKind and ItemNum. A kind missing from
                // the table is skipped, so a 0 or unknown kind leaves the inventory alone.
                for (int i = 0; i < 3; ++i)
                {
                    NrItemInfo item_info_ttl = NrTSingleton<TableItem>.Instance.Get(kGS_Recv.ItemKind[i]);
                    if (item_info_ttl != null)
                    {
                        NrTSingleton<Inventory>.Instance.SetItem(kGS_Recv.ItemKind[i], 1, kGS_Recv.ItemNum[i]);
                    }
                }
            }
        }
        /// <summary>
        /// The packet is read but none of its fields are used. Receiving it is enough to clear
        /// every daily item count.
        /// </summary>
        public static void GS_DAY_ITEM_GETCOUNT_INIT_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_DAY_ITEM_GETCOUNT_INIT_NFY kSC_Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DAY_ITEM_GETCOUNT_INIT_NFY>();
            NrTSingleton<ItemMake>.Instance.clear_daily_item_make_count();
        }
        /// <summary>
        /// After the header, ItemKindCount records of ITEM_GET_COUNT_INFO follow in the same stream
        /// and are read one after another. For example, a count of 2 reads two records and sets two
        /// kinds. Kinds that are not listed keep their earlier counts, because nothing is cleared
        /// first.
        /// </summary>
        public static void GS_ITEM_GET_COUNT_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ITEM_GET_COUNT_GET_NFY kSC_Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ITEM_GET_COUNT_GET_NFY>();
            for (int i = 0; i < kSC_Packet.ItemKindCount; ++i)
            {
                PROTOCOL.COMMON.ITEM_GET_COUNT_INFO kCountInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.ITEM_GET_COUNT_INFO>();
                NrTSingleton<ItemMake>.Instance.set_daily_item_make_count(kCountInfo.kind, kCountInfo.daily_get_count);
            }
        }
        /// <summary>
        /// Rebuilds the normal market order sheet. It updates cash and the trade barn's production
        /// start time, refills the list from the packet's ten entries, sorts it and then refreshes
        /// the market dialog if it exists.
        /// </summary>
        public static void GS_ITEM_ORDER_SHEET_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ITEM_ORDER_SHEET_GET_NFY kSC_Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ITEM_ORDER_SHEET_GET_NFY>();

            NrTSingleton<CUser>.Instance.Cash = kSC_Packet.cash;
			NrTSingleton<CTerritory>.Instance.UpdateUI();
            CTerritoryBuilding TradeBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding((int)GameDef.eBUILDING_ID.BUILDING_POS_TRADE_BARN);

			// The production start time is set only if the trade barn building exists.
			if (TradeBuilding != null) {
				TradeBuilding.set_production_start_time(kSC_Packet.ProductionStartTime);
			}

			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
            // The list is cleared before refilling, so the packet always replaces it and never
            // adds to it.
            NrTSingleton<ItemMake>.Instance.market_order_sheet.Clear();
            for (int i = 0; i < 10; ++i)
            {
                int item_kind = kSC_Packet.order_sheet[i].item_kind;
                // Entries with item_kind 0 or less are empty and skipped. For example, kinds {12,
                // 0, 7, 0, ...} give a two-entry list before sorting.
                if (0 >= item_kind)
                    continue;

                NrTSingleton<ItemMake>.Instance.market_order_sheet.Add(kSC_Packet.order_sheet[i]);
            }

            NrTSingleton<ItemMake>.Instance.sort_market_odersheet();

            MarketDlg Dlg = UIFormManager.Instance.FindUIForm<MarketDlg>(MarketDlg.PREFNAME);
            if (Dlg != null)
            {
                // The selection is cleared before the goods are rebuilt, so the dialog does not
                // keep a selected item that may no longer be in the new sheet.
                Dlg.select_item = null;
                Dlg.InitMarketGoods();
                Dlg.InitToggle();
                Dlg.UpdateMarket();
            }
        }
        /// <summary>
        /// Same refill as the normal order sheet, but for the secret market list and
        /// SecretmarketDlg. There is no trade building update here.
        /// </summary>
        public static void GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY kSC_Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY>();
            NrTSingleton<CUser>.Instance.Cash = kSC_Packet.cash;
			NrTSingleton<CTerritory>.Instance.UpdateUI();
            NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
            NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Clear();

            for (int i = 0; i < 10; ++i)
            {
                int item_kind = kSC_Packet.order_sheet[i].item_kind;
                if (0 >= item_kind)
                    continue;

                NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Add(kSC_Packet.order_sheet[i]);
            }

            NrTSingleton<ItemMake>.Instance.sort_secret_market_odersheet();

            SecretmarketDlg Dlg = UIFormManager.Instance.FindUIForm<SecretmarketDlg>(SecretmarketDlg.FORM_NAME);
            if (Dlg != null)
            {
                Dlg.select_item = null;
                Dlg.InitMarketGoods();
                Dlg.InitToggle();
                Dlg.UpdateMarket();
            }
        }

        /// <summary>
        /// The packet is read only to consume it. The handler turns off CheckNetAlive's run check
        /// once the PvP game starts.
        /// </summary>
        public static void GS_PVP_START_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_START_NFY kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_START_NFY>();
            CheckNetAlive.Instance.runCheck = false;
            NDebug.Log("PVP 게임시작");
        }

        /// <summary>
        /// Removes a user who left the room and posts a leave message. The packet is ignored while
        /// a server move is under way or while a battle room exists that has not ended.
        /// </summary>
        public static void GS_PVP_LEAVEROOM_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_LEAVEROOM_NFY kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_LEAVEROOM_NFY>();

            if (NrTSingleton<CPvproom>.Instance.IsNowMovingServer == true)
            {
                Debug.Log("채널이동 중입니다");
                return;
            }

            //전투중엔 처리하지 않음
            if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.IsEndGame == false)
            {
                Debug.Log("전투중입니다");
                return;
            }

            // The nickname is read before ExitUser changes the room, so the message can still name
            // the user who left.
            string name = NrTSingleton<CPvproom>.Instance.GetUserNickName(kGS_Recv.LeaveUID);

            NrTSingleton<CPvproom>.Instance.ExitUser(kGS_Recv.LeaveUID);

            string sysName = ValtaNix.NTextManager.Instance.GetText("Interface", 1552);      //시스템
            string sysMsg = GlobalFunc.Get_TextMsg("PvP", 770, "username", name); //~님이 퇴장하였습니다

            // The chat entry is added to ChatManager even when the room dialog is hidden. Only
            // displaying it depends on the dialog.
            ChatManager.tChatInfo subchatinfo = ChatManager.Instance.Add_ChatList_Client((int)ChatManager.eChatType.CT_BATTLELOBBY_NOTIFY, sysName, sysMsg);

            PVP_FreeRoomDlg RoomDlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");

            if (RoomDlg != null && RoomDlg.Visible)
            {
                // Setting m_bCountCancel on the dialog is done before the slots are redrawn.
                RoomDlg.m_bCountCancel = true;
                for (int i = 0; i < 5; ++i)
                {
                    RoomDlg.AddMemberInfo(NrTSingleton<CPvproom>.Instance.GetUserInfo(i), i);
                }
                // Slot 0 is treated as the chief after someone leaves, as long as it is not empty
                // (UID 0).
                if (NrTSingleton<CPvproom>.Instance.GetUserInfo(0).UID != 0)
                {
                    RoomDlg.SetChiefUID(NrTSingleton<CPvproom>.Instance.GetUserInfo(0).UID);
                }
                RoomDlg.UpdateUI();
                RoomDlg.DisplayChatList(subchatinfo);
            }
        }

        /// <summary>
        /// The packet's contents are not used. Any quick-start answer swaps the room list for the
        /// make-room dialog.
        /// </summary>
        public static void GS_PVP_QUICKSTART_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_QUICKSTART_ACK kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_QUICKSTART_ACK>();

            UIFormManager.Instance.CloseUIForm<PVP_FreeRoomListDlg>(string.Empty);

            //방만들기.
            UIFormManager.Instance.OpenUIForm<PVP_MakeRoomDlg>("PVP_MakeRoom2", TsLoadRequest.LoadType.None);
        }

		/// <summary>
		/// Called for each server frame packet during a battle. It records a heartbeat, shows ping
		/// to high-level users, runs the events in the batch, and advances the simulator's key
		/// frame only when the server frame changes.
		/// </summary>
		public static void GS_CLIENT_PVP_FRAME_SYNC_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_CLIENT_PVP_FRAME_SYNC_NFY kGS_Recv = kDeserializePacket.GetPacket<
				PROTOCOL.GAME.GS_CLIENT_PVP_FRAME_SYNC_NFY>();

			// PvP heartbeat
			NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = PublicMethod.GetTick();
			// The heartbeat tick is stored before this check, so a frame packet still counts as a
			// heartbeat even when there is no battle room.
			if (SimBattleStage.battleRoom == null)
			{
				Debug.LogError("방이 없습니다");
				return;
			}

			// MemoryCheckDlg 핑 처리
			if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
			{
				// GetUIForm may load the MemoryCheck form, and the whole per-user ping array is
				// passed to it.
				var memcheckdlg = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)", TsLoadRequest.LoadType.None);
				memcheckdlg.Set_Ping(kGS_Recv.i32Ping);
			}

			// 이벤트 디큐
			if (kGS_Recv.i16EventCount > 0)
			{
				// Each event is a SYNC_HEADER_INFO followed by its body in the same stream. The
				// handler picked by the header reads that body, so events must be handled strictly
				// in order.
				for (short i = 0; i < kGS_Recv.i16EventCount; ++i)
				{
					PROTOCOL.COMMON.SYNC_HEADER_INFO header = kDeserializePacket.GetPacket<PROTOCOL.COMMON.SYNC_HEADER_INFO>();

					switch ((PROTOCOL.GAME.ID.ePACKET_ID)header.i32HeaderID)
					{
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_DEPLOY_UNIT_ACK:
							GS_PVP_DEPLOY_UNIT_ACK(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ATTACK_TARGET_SELECT_ACK:
							GS_PVP_ATTACK_TARGET_SELECT_ACK(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMP_ATTACK_ORDER_NFY:
							GS_PVP_CAMP_ATTACK_ORDER_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_NFY:
							GS_PVP_PLUNDER_DROPOUT_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_DISCONNECT_NFY:
							GS_PVP_PLUNDER_DISCONNECT_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_SYNC_WATING_NFY:
							GS_PVP_SYNC_WATING_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ITEM_USE_ACK:
							GS_PVP_ITEM_USE_ACK(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BUILD_NFY:
							GS_PVP_BUILD_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BUILD_CANCEL_NFY:
							GS_PVP_BUILD_CANCEL_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BUILD_REMOVE_NFY:
							GS_PVP_BUILD_REMOVE_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_REFILL_UNIT_NFY:
							GS_REFILL_UNIT_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_ATTACK_ANGLE_NFY:
							GS_ATTACK_ANGLE_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMPUNITPLAN_NFY:
							GS_PVP_CAMPUNITPLAN_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_UNIT_CREATE_NFY:
							GS_PVP_UNIT_CREATE_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING_NFY:
							GS_PVP_GENERAL_TARGETING_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING2_NFY:
							GS_PVP_GENERAL_TARGETING2_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_UNIT_UPGRADE_NFY:
							GS_PVP_UNIT_UPGRADE_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_CALL_NFY:
							GS_UNIT_CALL_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_USE_MAGIC_NFY:
							GS_USE_MAGIC_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUMODE_ACK:
							GS_PVP_CPUMODE_ACK(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GM_COMMAND_NFY:
							GS_PVP_GM_COMMAND_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_HASHKEY_FAILED_NFY:
							GS_PVP_HASHKEY_FAILED_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_USE_SMART_PING_ACK:
							GS_USE_SMART_PING_ACK(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CHEAT_NFY:
							GS_PVP_CHEAT_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_COMMON_20_NFY:
							GS_USEMAP_COMMON_20_NFY(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_VALUE_GET_ACK:
							GS_USEMAP_VALUE_GET_ACK(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_VALUE_PARAM_GET_ACK:
							GS_USEMAP_VALUE_PARAM_GET_ACK(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_VALUE_PARAM_SET_ACK:
							GS_USEMAP_VALUE_PARAM_SET_ACK(kDeserializePacket);
							break;
						case PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_VALUE_SET_ACK:
							GS_USEMAP_VALUE_SET_ACK(kDeserializePacket);
							break;

						default:
							// An unknown header ID is logged and the loop moves on to the next
							// header.
							Debug.LogError("해당 패킷이 없습니다.");
							break;
					}
				}

				// More than 50 events is only logged after the whole batch has been handled;
				// nothing is dropped.
				if (kGS_Recv.i16EventCount > 50)
				{
					Debug.LogError("nfy.i16EventCount > 50");
				}
			}

			// 보낸시간 통계 갱신
			if (BattleRoomViewer.Instance != null)
			{
				// Timing stats are updated on every frame packet, including repeats of the same
				// frame.
				BattleRoomViewer.Instance.SetFrameSyncTiming(kGS_Recv.i32SrvFrame);
			}

			// A repeated frame number skips the key frame step and the latency sample, so the
			// simulator gets each server frame only once.
			if (SimBattleStage.battleRoom.recentsyncframe != kGS_Recv.i32SrvFrame)
			{
				SimBattleStage.battleRoom.recentsyncframe = kGS_Recv.i32SrvFrame;
				SimBattleStage.simulator.RecvSyncKeyFrame(kGS_Recv.i32SrvFrame, NrTSingleton<CUser>.Instance.UID);

				int myPing = 0;
				// i32Ping and i64UIDs are read as matching arrays indexed the same way. If the
				// local UID is not found, a ping of 0 is recorded.
				for (int i = 0; i < kGS_Recv.i32Ping.Length; ++i)
				{
					if (kGS_Recv.i64UIDs[i] == NrTSingleton<CUser>.Instance.UID)
					{
						myPing = kGS_Recv.i32Ping[i];
						break;
					}
				}
				LatencyCounter.Instance.AddStat(myPing);
			}

			// 네트워크 레이턴시스팩 패널 입력
			if (NrTSingleton<CPvproom>.Instance.IsDelayNetwork == true)
			{
				// The delay flag is cleared on the first frame packet after it was set. If the
				// special panel is showing, it is closed as cancelled.
				NrTSingleton<CPvproom>.Instance.IsDelayNetwork = false;
				SpecialMsgBoxDlg dlg = UIFormManager.Instance.FindUIForm<SpecialMsgBoxDlg>(
					"SpecialPanel");

				if (dlg != null && dlg.Visible)
				{
					dlg.Close((int)POPUP_OPERATION.CANCEL);
				}
			}
		}

        /// <summary>
        /// Clears the viewer's reserve-deploy flag and queues a drop for the server frame. The
        /// reserve unit type comes from the local viewer's current selection, not from the packet.
        /// </summary>
        public static void GS_PVP_DEPLOY_UNIT_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_DEPLOY_UNIT_ACK kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_DEPLOY_UNIT_ACK>();
			NDebug.Log("ACK Time = {0}, CurFrame = {1}, DropFrame = {2}", Time.time, SimBattleStage.simulator.curSimFrame, kGS_Recv.i32SrvFrame);
			BattleRoomViewer.Instance.simReadyDeployReserveUnit = false;
			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgDrop(
				kGS_Recv.i32SrvFrame,
				kGS_Recv.i64OwnerUID,
				(int)BattleRoomViewer.GetSelectReserveUnitType(),
				kGS_Recv.i32UnitKind,
				0,
				kGS_Recv.fX,
				kGS_Recv.fY,
				false));
		}

        /// <summary>
        /// Queues an aggro message for the server frame with the owner, build ID and aggro count
        /// from the packet.
        /// </summary>
        public static void GS_PVP_ATTACK_TARGET_SELECT_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_ATTACK_TARGET_SELECT_ACK kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_ATTACK_TARGET_SELECT_ACK>();
			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgAggro(
				kGS_Recv.i32SrvFrame,
				kGS_Recv.i64OwnerUID,
				kGS_Recv.i16BuildID,
				kGS_Recv.i32AggroCnt));
		}

        /// <summary>
        /// Queues a camp attack order for the given unit at the server frame.
        /// </summary>
        public static void GS_PVP_CAMP_ATTACK_ORDER_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_PVP_CAMP_ATTACK_ORDER_NFY kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_CAMP_ATTACK_ORDER_NFY>();
            SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgCampAttackOrder(kGS_Recv.i32SrvFrame, kGS_Recv.i32UnitID));
        }

        /// <summary>
        /// Only reads the packet; nothing is queued. When called from frame sync, the read still
        /// moves the stream past this event's body so the next header lines up.
        /// </summary>
        public static void GS_REFILL_UNIT_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_REFILL_UNIT_NFY kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_REFILL_UNIT_NFY>();
        }

        /// <summary>
        /// Queues a battle angle change for the given build ID at the server frame.
        /// </summary>
        public static void GS_ATTACK_ANGLE_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ATTACK_ANGLE_NFY kGS_Recv = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ATTACK_ANGLE_NFY>();
            SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgBattleAngle(kGS_Recv.i32SrvFrame, kGS_Recv.i32BuildID, kGS_Recv.fAngle));
        }
    }
}
