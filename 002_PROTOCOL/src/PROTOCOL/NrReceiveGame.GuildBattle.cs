/*
 * Handles server packets for the guild battle PvP mode, item purchases, territory buildings,
 * use-map battle values, PvP cheats, wandering merchants and PvP tutorials. Each public static
 * handler reads its packet header from the deserializer with GetPacket. List packets then read as
 * many trailing records as the header's count field gives, one GetPacket call per record, from the
 * same deserializer. Results go into shared singletons such as the guild battle manager, the user,
 * the territory and the merchant manager, and then into dialogs looked up by form name, which are
 * touched only when found and, in most handlers, only when visible. Battle-affecting packets are
 * not applied at once but enqueued into the simulator as sync messages tagged with the packet's
 * frame number.
 */
namespace PROTOCOL
{
    using Teldetec.Framework.Stage;
    using ValtaNix;
    using PROTOCOL.COMMON;
    using PROTOCOL.GAME;
    using PROTOCOL.GAME.ID;
    using Simulator;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    internal partial class NrReceiveGame
    {
        /// <summary>
        /// Reads the participant header and then i32ParticipateCount participant records, and hands
        /// them to the participant list dialog only when that dialog exists and is visible;
        /// otherwise the list is built and then dropped. A count of zero yields an empty list,
        /// which still reaches a visible dialog together with the count label.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_ACK packet = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_ACK>();
            List<PVP_GUILDBATTLE_JOINUSER_INFO> item = new List<PVP_GUILDBATTLE_JOINUSER_INFO>();
            // Each GetPacket call reads the next record after the header, so the loop must run
            // exactly i32ParticipateCount times for the records to line up with the data the
            // server sent.
            for (int i = 0; i < packet.i32ParticipateCount; i++)
            {
                PVP_GUILDBATTLE_JOINUSER_INFO infoPacket = kDeserializePacket.GetPacket<PVP_GUILDBATTLE_JOINUSER_INFO>();
                item.Add(infoPacket);
            }
            PVP_GuildBattle_ParticipateDlg guildBattleDlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattle_ParticipateDlg>("pvp_guildwar_participantlist");
            // The form can exist while hidden. A hidden dialog gets neither the label nor the
            // data, so it is not updated in the background.
            if ((guildBattleDlg != null) && guildBattleDlg.Visible)
            {
                // The label receives participants and guild members as two separate numbers, for
                // example 12 and 30 for a guild of 30 with 12 signed up.
                guildBattleDlg.Set_Label_ParticipateCnt(packet.i32ParticipateCount, packet.i32GuildMemberCount);
                guildBattleDlg.Set_Data(item);
            }
        }

        /// <summary>
        /// A negative result code logs an error and leaves exploit and UI untouched. A zero or
        /// positive code shows the gained exploit as a notice and sets the user's exploit to the
        /// server's total rather than adding the reward locally.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_REWARD_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_REWARD_SET_ACK gs_pvp_guildbattle_reward_set_ack = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_REWARD_SET_ACK>();
            if (gs_pvp_guildbattle_reward_set_ack.i32Result < 0)
            {
                NDebug.LogError("전략대전 보상받기 실패 : {0}", new object[] { gs_pvp_guildbattle_reward_set_ack.i32Result });
                return;
            }
            string str = string.Format("전략대전 보상으로 +{0} 공훈을 획득했습니다", gs_pvp_guildbattle_reward_set_ack.i32RewardExploit);
            GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0xfa0L);
            // The server total overwrites the local value. With a local 100 and a reward of 20, a
            // reported total of 120 gives 120, and it would still give 120 if the local value had
            // been 90.
            NrTSingleton<CUser>.Instance.Exploit = gs_pvp_guildbattle_reward_set_ack.i32TotalExploit;
            // Only the PvP main UI's currency display is refreshed here, not the wider set of
            // dialogs that UpdateCashUI covers.
            PVP_MainUIDlg dlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
            if (dlg != null)
            {
                dlg.UpdateCash();
            }
        }

        /// <summary>
        /// Starts a store purchase after the server has issued a server key for the item. It
        /// combines that key and the item index with the current billing type and the logged-in
        /// user's ID and serial number, and passes them all to the billing backend in one call.
        /// </summary>
        public static void GS_ITEM_PURCHASE_INFO_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_ITEM_PURCHASE_INFO_GET_ACK gs_item_purchase_info_get_ack = kDeserializePacket.GetPacket<GS_ITEM_PURCHASE_INFO_GET_ACK>();
            // The server key arrives as a character buffer in the packet and is converted to a
            // string before it is passed to billing.
            string serverKey = TKString.NEWString(gs_item_purchase_info_get_ack.szServerKey);
            BillingManager.eBillingType billingType = BillingManager.Instance.GetBillingType();
            string userLoginID = NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID();
            // The user serial number is held as a string and parsed here. long.Parse throws if it
            // is not a plain integer, and PurchaseItem is then never reached.
            long userSN = long.Parse(NrTSingleton<LoginStageWorker>.Instance.GetUserSN());
            BillingManager.Instance.getBillingBase().PurchaseItem((int)billingType, userLoginID, userSN, serverKey, gs_item_purchase_info_get_ack.i32ItemIdx);
        }

        /// <summary>
        /// Applies BuildCnt building records to buildings the territory already knows by index.
        /// Records whose index matches no building are still read and then skipped, so the
        /// following records stay aligned.
        /// </summary>
        public static void GS_BUILD_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_BUILD_GET_NFY packet = kDeserializePacket.GetPacket<GS_BUILD_GET_NFY>();
            for (int i = 0; i < packet.BuildCnt; i++)
            {
                BUILD_INFO infoPacket = kDeserializePacket.GetPacket<BUILD_INFO>();
                CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(infoPacket.i64IDX);
                if (building != null)
                {
                    // uiStatus is cast directly to the building status enum, so the server's
                    // values must follow that enum's numbering.
                    building.SetStatus((CTerritoryBuilding.Status)infoPacket.uiStatus);
                    building.subkind = infoPacket.i32SubKind;
                    // The collect count comes from the packet and the second argument is passed as
                    // 0L.
                    building.SetCollectCount(infoPacket.i32CollectCnt, 0L);
                }
            }
        }

        /// <summary>
        /// Only cash items are handled. Every other item type falls through the switch and changes
        /// nothing.
        /// </summary>
        public static void GS_ITEM_PURCHASE_INFO_SET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_ITEM_PURCHASE_INFO_SET_NFY gs_item_purchase_info_set_nfy = kDeserializePacket.GetPacket<GS_ITEM_PURCHASE_INFO_SET_NFY>();
            switch (((BillingManager.eITEM_TYPE)gs_item_purchase_info_set_nfy.i32ItemType))
            {
                case BillingManager.eITEM_TYPE.IT_CASH:
                    // The update is applied only when the bought amount plus the client's current
                    // cash equals the server's new total. For example, 50 bought with 200 held and
                    // 250 reported applies. If the client had drifted to 210, then 260 does not
                    // equal 250, and cash, VIP experience, package info, UI refresh and notice are
                    // all skipped.
                    if ((gs_item_purchase_info_set_nfy.i32ItemValue + NrTSingleton<CUser>.Instance.Cash) == gs_item_purchase_info_set_nfy.i32ItemUpdateValue)
                    {
                        NrTSingleton<CUser>.Instance.Cash = gs_item_purchase_info_set_nfy.i32ItemUpdateValue;
                        NrTSingleton<CUser>.Instance.VipExp = gs_item_purchase_info_set_nfy.i32VipExp;
                        // The event package info is updated with the purchased cash kind and its
                        // goods expiry value from the same packet.
                        NrTSingleton<EventPackageGoodsInfoManager>.Instance.UpdateInfo(gs_item_purchase_info_set_nfy.i32CashKind, gs_item_purchase_info_set_nfy.i64GoodsExpireDate);
                        // The UI refresh runs after Cash is assigned, so each dialog reads the new
                        // amount.
                        UpdateCashUI();
                        // The notice text is looked up by the Notify group and its key, and an
                        // empty string is the fallback passed to the lookup.
                        string text = ValtaNix.NTextManager.Instance.GetText("Notify", "307", string.Empty);
                        GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0L);
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Refreshes each cash-showing UI that currently exists: the PvP main UI, the resource UI
        /// when the main dialog exists, and the two building selection dialogs. Each form is tested
        /// through its implicit bool conversion rather than a null comparison, and each lookup is
        /// independent, so a missing form does not stop the others.
        /// </summary>
        private static void UpdateCashUI()
        {
            PVP_MainUIDlg dialog = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
            if (dialog)
            {
                dialog.UpdateCash();
            }

            // The main dialog serves only as a presence check. The refresh goes through the
            // resource UI manager, not through the dialog itself.
            MainDlg dlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
            if (dlg)
            {
                NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
            }
            PVP_BuildSelectDlg dlg2 = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>("PVP_BuildSelect_New2");
            if (dlg2)
            {
                dlg2.UpdateWindow();
            }

            BuildSelectDlg dlg3 = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New4");
            if (dlg3)
            {
                dlg3.UpdateUI();
            }
        }

        /// <summary>
        /// The exclusion notice and flag reset apply only to the user's own guild. The guild battle
        /// dialog is refreshed in any case whenever it is active in the hierarchy, even when the
        /// excluded guild is another one.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY gs_pvp_guildbattle_except_guild_nfy = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY>();
            // Only the matching guild's members see the exclusion notice and have their match and
            // exit flags reset.
            if (gs_pvp_guildbattle_except_guild_nfy.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
            {
                // Any system message still open is closed first, so the exclusion notice takes its
                // place.
                GlobalFunc.CloseSystemMessage();
                string str = string.Format("{0} 동맹이 매칭 대상이 없어 제외되었습니다.", NrTSingleton<NewGuildManager>.Instance.GetGuildName());
                GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
                NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched = false;
                NrTSingleton<PVP_GuildBattleManager>.Instance.IsExit = true;
            }
            PVP_GuildBattleDlg dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
            if ((dlg != null) && dlg.gameObject.activeInHierarchy)
            {
                dlg.Update_UI();
            }
        }

        /// <summary>
        /// Ignored unless the UID is the local user's. When byIsFreeWin is 1, the message text is
        /// built from a PvP text template with the character name, and a parameterised line is sent
        /// to guild chat. Any other value uses a fixed failure text. In both cases the manager
        /// flags and the dialog are updated before the message is shown.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY gs_pvp_guildbattle_except_user_nfy = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_EXCEPT_USER_NFY>();
            if (gs_pvp_guildbattle_except_user_nfy.i64UID == NrTSingleton<CUser>.Instance.UID)
            {
                string str = string.Empty;
                if (gs_pvp_guildbattle_except_user_nfy.byIsFreeWin == 1)
                {
                    string format = ValtaNix.NTextManager.Instance.GetText("PvP", 0xad);
                    // str starts empty and is passed by ref. ReplaceParam fills it from the
                    // template, with the username parameter replaced by the character name.
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, new object[] { format, "username", NrTSingleton<CUser>.Instance.CharName });
                    // Guild chat is sent the format key and its parameter, not finished text,
                    // using the text-key chat type.
                    ValtaNix.NParamString str3 = new ValtaNix.NParamString();
                    str3.SetFormat("PvP", "173");
                    str3.AddParam("@username@", NrTSingleton<CUser>.Instance.CharName);
                    ChatManager.Instance.SendChatMassage(str3.ToString(), ChatManager.eChatType.CT_GUILD_TEXT_KEY);
                }
                else
                {
                    str = string.Format("동맹대전 매칭에 실패하셨습니다", new object[0]);
                }
                // The same three manager flags are set on both branches. Only IsFreeWin differs,
                // and it is true only for a byte value of exactly 1.
                bool isFreeWin = gs_pvp_guildbattle_except_user_nfy.byIsFreeWin == 1;
                NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched = false;
                NrTSingleton<PVP_GuildBattleManager>.Instance.IsExit = true;
                NrTSingleton<PVP_GuildBattleManager>.Instance.IsFreeWin = isFreeWin;
                PVP_GuildBattleDlg dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
                if ((dlg != null) && dlg.gameObject.activeInHierarchy)
                {
                    dlg.Update_UI();
                }
                // The message is shown last, after the dialog refresh, and replaces any system
                // message still open.
                GlobalFunc.CloseSystemMessage();
                GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
            }
        }

        /// <summary>
        /// Reads i32TotalCount league table records and passes both the count and the list to the
        /// manager's history data. No dialog is refreshed from this handler.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_RESULT_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_RESULT_LIST_GET_ACK gs_pvp_guildbattle_result_list_get_ack = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_RESULT_LIST_GET_ACK>();
            List<PVP_GUILDBATTLE_LEAGUETABLE_INFO> item = new List<PVP_GUILDBATTLE_LEAGUETABLE_INFO>();
            for (int i = 0; i < gs_pvp_guildbattle_result_list_get_ack.i32TotalCount; i++)
            {
                PVP_GUILDBATTLE_LEAGUETABLE_INFO infoPacket = kDeserializePacket.GetPacket<PVP_GUILDBATTLE_LEAGUETABLE_INFO>();
                item.Add(infoPacket);
            }
            NrTSingleton<PVP_GuildBattleManager>.Instance.Set_History_Data(gs_pvp_guildbattle_result_list_get_ack.i32TotalCount, item);
        }

        /// <summary>
        /// Reads i32TotalCount battle records and asks for the result form through GetUIForm under
        /// the 2D UI root instead of FindUIForm. The records are passed to whatever form is
        /// returned, with no visibility check.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_ACK gs_pvp_guildbattle_result_battle_list_get_ack = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_ACK>();
            List<PVP_GUILDBATTLE_RESULT_BATTLE> item = new List<PVP_GUILDBATTLE_RESULT_BATTLE>();
            for (int i = 0; i < gs_pvp_guildbattle_result_battle_list_get_ack.i32TotalCount; i++)
            {
                PVP_GUILDBATTLE_RESULT_BATTLE infoPacket = kDeserializePacket.GetPacket<PVP_GUILDBATTLE_RESULT_BATTLE>();
                item.Add(infoPacket);
            }
            // The record count is written through the error log on every packet.
            NDebug.LogError("count : {0}", new object[] { item.Count });
            PVP_GuildBattle_BattleResultDlg dlg = UIFormManager.Instance.GetUIForm<PVP_GuildBattle_BattleResultDlg>("PVP_Guildwar_Detail2", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (dlg != null)
            {
                dlg.OnComplete_Get_BattleResult_Data(item);
            }
        }

        /// <summary>
        /// Obtains the record detail form the same way as the battle list and opens it before
        /// setting the record. The record is tagged with the guild battle type when it is handed
        /// over.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_ACK gs_pvp_guildbattle_result_battle_detail_get_ack = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_ACK>();
            PVP_BattleRecordDetailDlg dlg = UIFormManager.Instance.GetUIForm<PVP_BattleRecordDetailDlg>("PVP_BattleRecord_Detail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (dlg != null)
            {
                dlg.Open();
                dlg.Set_PVP_BATTLE_RECORD_INFO(gs_pvp_guildbattle_result_battle_detail_get_ack.RecordInfo, GameDef.E_PVP_BattleType.eGuildBattle);
            }
        }

        /// <summary>
        /// Shows the preset system message selected by id 3 only when the event time is positive; a
        /// zero or negative time shows nothing.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_START_SOON_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_START_SOON_NFY gs_pvp_guildbattle_start_soon_nfy = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_START_SOON_NFY>();
            if (gs_pvp_guildbattle_start_soon_nfy.i64EventTime > 0L)
            {
                GlobalFunc.SetSystemMessage(3, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Stores three byte flags in the manager, where 1 means true and any other value false. It
        /// refreshes the league info tab when the manager is in the matching state, and then always
        /// announces the enemy guild name: as news when the PvP scene is current, otherwise through
        /// the manager's help message box.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK gs_pvp_guildbattle_myguild_isjoin_ack = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK>();
            bool flag = gs_pvp_guildbattle_myguild_isjoin_ack.byIsGuildJoin == 1;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin = flag;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin = gs_pvp_guildbattle_myguild_isjoin_ack.byIsExistUser == 1;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched = gs_pvp_guildbattle_myguild_isjoin_ack.byIsMatchedGuild == 1;
            // The join button and labels are refreshed only while guilds sign up for the league (its
            // matching, when the dialog's join sends) and the league info tab is visible. The flags
            // above are stored in every state.
            if (NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State() == GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHING)
            {
                PVP_GuildBattleDlg guildBattleDlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
                if (((guildBattleDlg != null) && guildBattleDlg.Visible) && (guildBattleDlg.Get_State() == PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO))
                {
                    // Officers and above get the button state from the join flag: not joined gives
                    // (true, false) and joined gives (false, true). Lower ranks get (false, true)
                    // in both cases. The label call is the same in both branches and receives the
                    // rank result.
                    bool flag2 = NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID);
                    if (flag2)
                    {
                        guildBattleDlg.Active_Join_GuildBattle_Btn(!flag, flag);
                        guildBattleDlg.Set_Label_UI(flag, flag2);
                    }
                    else
                    {
                        guildBattleDlg.Active_Join_GuildBattle_Btn(false, true);
                        guildBattleDlg.Set_Label_UI(flag, flag2);
                    }
                }
            }
            // The enemy guild name is converted from the packet's character buffer and used on
            // both branches below.
            string enemyGuildName = TKString.NEWString(gs_pvp_guildbattle_myguild_isjoin_ack.szEnemyGuildName);
            // Inside the PvP scene the name is queued to the news manager. In any other scene the
            // manager opens its help message box at once.
            bool flag3 = Scene.CurScene == Scene.Type.PVP;
            if (flag3)
            {
                NrTSingleton<NewsManager>.Instance.Add(new News_PVPGuildBattleHelper(enemyGuildName));
            }
            else
            {
                NrTSingleton<PVP_GuildBattleManager>.Instance.OpenHelpMsgBox(enemyGuildName);
            }
        }

        /// <summary>
        /// Updates only the user-join and matched flags and leaves IsMyGuildJoin as it was. On the
        /// visible league info tab, the check UI is shown only while the guild is unmatched, and
        /// the user-join check follows the stored flag; both values are read back from the manager
        /// after being set.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK gs_pvp_guildbattle_check_userjoin_ack = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK>();
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin = gs_pvp_guildbattle_check_userjoin_ack.byIsExistUser == 1;
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched = gs_pvp_guildbattle_check_userjoin_ack.byIsMatchedGuild == 1;
            PVP_GuildBattleDlg guildBattleDlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
            if (((guildBattleDlg != null) && guildBattleDlg.Visible) && (guildBattleDlg.Get_State() == PVP_GuildBattleDlg.E_UI_TYPE.E_LEAGUE_INFO))
            {
                guildBattleDlg.Set_Active_Check_UI(!NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched);
                guildBattleDlg.Set_Active_Check_UserJoin(NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin);
            }
        }

        /// <summary>
        /// Applies only in a PvP battle room to a player that room knows. A single indexed player
        /// parameter is enqueued into the simulator, tagged with the server's FrameSync, and then
        /// logged.
        /// </summary>
        public static void GS_USEMAP_VALUE_PARAM_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_VALUE_PARAM_GET_ACK gs_usemap_value_param_get_ack = kDeserializePacket.GetPacket<GS_USEMAP_VALUE_PARAM_GET_ACK>();
            // A null room or any non-PvP room type means the packet is read and then ignored.
            if ((SimBattleStage.battleRoom != null) && (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.PVP))
            {
                BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(gs_usemap_value_param_get_ack.UserID);
                if (player != null)
                {
                    SimBattleStage.simulator.EnqueSyncMessage(new UseMap_PlayerValueSetting(gs_usemap_value_param_get_ack.FrameSync, gs_usemap_value_param_get_ack.UserID, gs_usemap_value_param_get_ack.PlayerParamIndex, gs_usemap_value_param_get_ack.Param));
                    NDebug.Log(string.Concat(new object[] { "GS_USEMAP_VALUE_PARAM_GET_ACK ", gs_usemap_value_param_get_ack.UserID, " ", gs_usemap_value_param_get_ack.PlayerParamIndex, " ", gs_usemap_value_param_get_ack.Param }));
                }
            }
        }

        /// <summary>
        /// Uses the same gating as the single-parameter handler, but the whole Param array is
        /// enqueued as one message. Each element is then logged with its index.
        /// </summary>
        public static void GS_USEMAP_VALUE_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_VALUE_GET_ACK gs_usemap_value_get_ack = kDeserializePacket.GetPacket<GS_USEMAP_VALUE_GET_ACK>();
            if ((SimBattleStage.battleRoom != null) && (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.PVP))
            {
                BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(gs_usemap_value_get_ack.UserID);
                if (player != null)
                {
                    SimBattleStage.simulator.EnqueSyncMessage(new UseMap_PlayerValuesSetting(gs_usemap_value_get_ack.FrameSync, gs_usemap_value_get_ack.UserID, gs_usemap_value_get_ack.Param));
                    NDebug.Log("GS_USEMAP_VALUE_GET_ACK " + gs_usemap_value_get_ack.UserID);
                    for (int i = 0; i < gs_usemap_value_get_ack.Param.Length; i++)
                    {
                        NDebug.Log(string.Concat(new object[] { "GS_USEMAP_VALUE_GET_ACK Value ", i, ":", gs_usemap_value_get_ack.Param[i] }));
                    }
                }
            }
        }

        public static void GS_USEMAP_VALUE_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_VALUE_SET_ACK gs_usemap_value_set_ack = kDeserializePacket.GetPacket<GS_USEMAP_VALUE_SET_ACK>();
            if ((SimBattleStage.battleRoom != null) && (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.PVP))
            {
                BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(gs_usemap_value_set_ack.UserID);
                if (player != null)
                {
                }
            }
        }

        public static void GS_USEMAP_VALUE_PARAM_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_VALUE_PARAM_SET_ACK gs_usemap_value_param_set_ack = kDeserializePacket.GetPacket<GS_USEMAP_VALUE_PARAM_SET_ACK>();
            if ((SimBattleStage.battleRoom != null) && (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.PVP))
            {
                BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(gs_usemap_value_param_set_ack.UserID);
                if (player != null)
                {
                }
            }
        }

        /// <summary>
        /// Reads i32TotalCount best match records and passes them to the manager. Unlike the
        /// history list, the count is not passed separately; the list length carries it.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_ACK gs_pvp_guildbattle_bestmatch_list_get_ack = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_ACK>();
            List<PVP_GUILDBATTLE_BESTMATCH_INFO> item = new List<PVP_GUILDBATTLE_BESTMATCH_INFO>();
            for (int i = 0; i < gs_pvp_guildbattle_bestmatch_list_get_ack.i32TotalCount; i++)
            {
                PVP_GUILDBATTLE_BESTMATCH_INFO infoPacket = kDeserializePacket.GetPacket<PVP_GUILDBATTLE_BESTMATCH_INFO>();
                item.Add(infoPacket);
            }
            NrTSingleton<PVP_GuildBattleManager>.Instance.Set_BestMatch_Data(item);
        }

        /// <summary>
        /// Logs every cheat notification. It forwards the notification to the simulator, tagged
        /// with FrameCnt, only when UseSuccess is positive. A zero or negative value is logged a
        /// second time as a failure and sends nothing to the battle.
        /// </summary>
        public static void GS_PVP_CHEAT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_CHEAT_NFY gs_pvp_cheat_nfy = kDeserializePacket.GetPacket<GS_PVP_CHEAT_NFY>();
            // CheatValue arrives as a character buffer. It is converted once and the same string
            // is used for both the logs and the simulator message.
            string cheatValue = TKString.NEWString(gs_pvp_cheat_nfy.CheatValue);
            Debug.LogError(string.Format("치트 처리 - Use:{0} UID:{1} Frame:{2} CheatKind:{3} Val:{4} Idx:{5} CostType:{6} Val:{7} Count:{8}", new object[] { gs_pvp_cheat_nfy.UseSuccess, gs_pvp_cheat_nfy.TargetUid, gs_pvp_cheat_nfy.FrameCnt, gs_pvp_cheat_nfy.CheatKind, cheatValue, gs_pvp_cheat_nfy.CheatSetOptionIdx, gs_pvp_cheat_nfy.CostType, gs_pvp_cheat_nfy.CostValue, gs_pvp_cheat_nfy.CheatUseCount }));
            if (gs_pvp_cheat_nfy.UseSuccess > 0)
            {
                SimBattleStage.simulator.EnqueSyncMessage(new SimMsgCheatCommand(gs_pvp_cheat_nfy.FrameCnt, gs_pvp_cheat_nfy.TargetUid, gs_pvp_cheat_nfy.Notify, gs_pvp_cheat_nfy.CheatKind, cheatValue, gs_pvp_cheat_nfy.CheatSetOptionIdx, gs_pvp_cheat_nfy.CostType, gs_pvp_cheat_nfy.CostValue, gs_pvp_cheat_nfy.CheatUseCount));
            }
            else
            {
                Debug.LogError(string.Format("치트 사용 실패 - Use:{0} UID:{1} Frame:{2} CheatKind:{3} Val:{4} Idx:{5} CostType:{6} Val:{7} Count:{8}", new object[] { gs_pvp_cheat_nfy.UseSuccess, gs_pvp_cheat_nfy.TargetUid, gs_pvp_cheat_nfy.FrameCnt, gs_pvp_cheat_nfy.CheatKind, cheatValue, gs_pvp_cheat_nfy.CheatSetOptionIdx, gs_pvp_cheat_nfy.CostType, gs_pvp_cheat_nfy.CostValue, gs_pvp_cheat_nfy.CheatUseCount }));
            }
        }

        /// <summary>
        /// Only logs the frame number, the type and the first element of data20; nothing is applied
        /// to the battle.
        /// </summary>
        public static void GS_USEMAP_COMMON_20_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_USEMAP_COMMON_20_NFY gs_usemap_common_20_nfy = kDeserializePacket.GetPacket<GS_USEMAP_COMMON_20_NFY>();
            Debug.LogError("패킷 받음 " + gs_usemap_common_20_nfy.i32FrameNum + " " + gs_usemap_common_20_nfy.i32Type + " " + gs_usemap_common_20_nfy.data20[0]);
        }

        /// <summary>
        /// A non-negative result shows a deletion notice to the user. A negative result only writes
        /// to the error log.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_HISTORY_DELETE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_GUILDBATTLE_HISTORY_DELETE_NFY gs_pvp_guildbattle_history_delete_nfy = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_HISTORY_DELETE_NFY>();
            if (gs_pvp_guildbattle_history_delete_nfy.i32Result >= 0)
            {
                GlobalFunc.SetSystemMessage("동맹대전 히스토리 삭제", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
            }
            else
            {
                NDebug.LogError("실패", new object[0]);
            }
        }

        /// <summary>
        /// Every notification adds the merchant to the manager's reserve, whoever it belongs to.
        /// Only when the merchant UID equals the local user's UID is a chat line sent on the
        /// merchant channel, with the packet's nickname filled into the interface text.
        /// </summary>
        public static void GS_MERCHANT_SET_NFY(NkDeserializePacket kDeserializePacket)
        {
            CMerchant.tMerchantInfo info;
            GS_MERCHANT_SET_NFY gs_merchant_set_nfy = kDeserializePacket.GetPacket<GS_MERCHANT_SET_NFY>();
            // Only the UID and elimination value are filled in; every other field keeps what the
            // constructor sets.
            info = new CMerchant.tMerchantInfo();
            info.i64UID = gs_merchant_set_nfy.i64MerchantUID;
            info.i64Elimination = gs_merchant_set_nfy.i64Elimination;
            MonoBehaviourSingleTon<TMerchantManager>.Instance.AddMerchantReserve(info);
            if (gs_merchant_set_nfy.i64MerchantUID == NrTSingleton<CUser>.Instance.UID)
            {
                string clientText = ValtaNix.NTextManager.Instance.GetText("Interface", 0x6d0);
                string str3 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str3, new object[] { clientText, "param", TKString.NEWString(gs_merchant_set_nfy.NickName) });
                ChatManager.Instance.SendChatMassage(str3, ChatManager.eChatType.CT_MERCHANT);
            }
        }

        /// <summary>
        /// Adds i32MerchantCnt entries to the merchant reserve, each built from the header's UID
        /// and elimination fields. No trailing records are read, and a count of zero adds nothing.
        /// </summary>
        public static void GS_MERCHANT_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_MERCHANT_GET_ACK gs_merchant_get_ack = kDeserializePacket.GetPacket<GS_MERCHANT_GET_ACK>();
            for (int i = 0; i < gs_merchant_get_ack.i32MerchantCnt; i++)
            {
                CMerchant.tMerchantInfo info;
                info = new CMerchant.tMerchantInfo();
                info.i64UID = gs_merchant_get_ack.i64MerchantUID;
                info.i64Elimination = gs_merchant_get_ack.i64Elimination;
                MonoBehaviourSingleTon<TMerchantManager>.Instance.AddMerchantReserve(info);
            }
        }

        /// <summary>
        /// Removes the merchant from the manager's list, then closes the secret market dialog if it
        /// is visible, whichever merchant was removed.
        /// </summary>
        public static void GS_MERCHANT_DELETE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_MERCHANT_DELETE_NFY gs_merchant_delete_nfy = kDeserializePacket.GetPacket<GS_MERCHANT_DELETE_NFY>();
            MonoBehaviourSingleTon<TMerchantManager>.Instance.DeleteMerchantList(gs_merchant_delete_nfy.i64MerchantUID);
            SecretmarketDlg dialog = UIFormManager.Instance.FindUIForm<SecretmarketDlg>(SecretmarketDlg.FORM_NAME);
            if ((dialog != null) && dialog.Visible)
            {
                dialog.Close();
            }
        }

        /// <summary>
        /// A result of exactly 0 sends a territory visit request for the merchant's UID, so the
        /// visit follows a successful check. Any other value, positive or negative, shows a notify
        /// text instead.
        /// </summary>
        public static void GS_MERCHANT_CHECKVISIT_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_MERCHANT_CHECKVISIT_ACK gs_merchant_checkvisit_ack = kDeserializePacket.GetPacket<GS_MERCHANT_CHECKVISIT_ACK>();
            if (gs_merchant_checkvisit_ack.i32Result == 0)
            {
                GS_TERRITORY_VISIT_REQ req = new GS_TERRITORY_VISIT_REQ();
                req.visitUserID = gs_merchant_checkvisit_ack.i64MerchantUID;
                SendPacket.GetInstance().SendObject(ePACKET_ID.GS_TERRITORY_VISIT_REQ, req);
            }
            else
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 0xf6), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
            }
        }

        /// <summary>
        /// A non-negative result records the completion byte for that tutorial kind. A negative
        /// result shows a failure message and leaves the tutorial manager unchanged.
        /// </summary>
        public static void GS_PVP_TUTORIAL_COMPLETE_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_TUTORIAL_COMPLETE_SET_ACK gs_pvp_tutorial_complete_set_ack = kDeserializePacket.GetPacket<GS_PVP_TUTORIAL_COMPLETE_SET_ACK>();
            if (gs_pvp_tutorial_complete_set_ack.i32Result >= 0)
            {
                NDebug.LogError("튜토리얼 컴플리트 셋", new object[0]);
                NrTSingleton<PVP_UITutorial_Manager>.Instance.Set_Complete(gs_pvp_tutorial_complete_set_ack.i32TutoKind, gs_pvp_tutorial_complete_set_ack.byIsComplete);
            }
            else
            {
                GlobalFunc.SetSystemMessage("튜토리얼 실패", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
            }
        }

        /// <summary>
        /// Init_Tutorial runs before any record is applied, so the manager's completion state is
        /// rebuilt from this packet's i32InfoCount records. Kinds absent from the packet keep
        /// whatever Init_Tutorial sets.
        /// </summary>
        public static void GS_PVP_TUTORIAL_INFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_TUTORIAL_INFO_NFY gs_pvp_tutorial_info_nfy = kDeserializePacket.GetPacket<GS_PVP_TUTORIAL_INFO_NFY>();
            NrTSingleton<PVP_UITutorial_Manager>.Instance.Init_Tutorial();
            NDebug.LogError("튜토리얼 로그인 세팅", new object[0]);
            for (int i = 0; i < gs_pvp_tutorial_info_nfy.i32InfoCount; i++)
            {
                PVP_TUTORIAL_INFO infoPacket = kDeserializePacket.GetPacket<PVP_TUTORIAL_INFO>();
                NrTSingleton<PVP_UITutorial_Manager>.Instance.Set_Complete(infoPacket.i32TutoKind, infoPacket.byIsComplete);
            }
        }

        /// <summary>
        /// Removes the guild item with the given ID from the guild item manager; the packet is read
        /// without any result code check.
        /// </summary>
        public static void GS_GUILDITEM_DEL_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_GUILDITEM_DEL_ACK gs_guilditem_del_ack = kDeserializePacket.GetPacket<GS_GUILDITEM_DEL_ACK>();
            GuildItemManager.Instance.Delete(gs_guilditem_del_ack.i64ItemID);
        }
    }
}
