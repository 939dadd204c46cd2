/*
 * Client-side handlers for server packets about the local community lists, the protect cash
 * reward, general upgrade items, news and events, billing and package goods, the review reward,
 * and unit training. Each handler reads a fixed header with GetPacket and then, for list packets,
 * reads as many records from the same deserializer as the header's count says, in order. Results
 * are written into shared singletons (LocalCommunityManager, CUser, CTerritory, Inventory, the
 * various info managers), and only afterwards are the open dialogs looked up and told to refresh.
 * Dialogs that are not open are skipped, so every UI call is guarded by a null check.
 */
namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		//-------------------------------------------------------------------------------------------------------
		// WORK_LIST 2.1 동네사람들_리스트_설계 UI 연동
		//-------------------------------------------------------------------------------------------------------
		public static void GS_LOCAL_COMMUNITY_JOIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The join result is checked in two stages. Results -5 and -6 first show a system
			// message, then fall through to the general nonzero check and return. Any other
			// nonzero result returns silently. Only 0 goes on to store the community state and
			// open the dialog.
			GAME.GS_LOCAL_COMMUNITY_JOIN_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_LOCAL_COMMUNITY_JOIN_ACK>();
			if (kPacket.Result == -5 || kPacket.Result == -6)
			{
				string text = ValtaNix.NTextManager.Instance.GetText("Notify", "198", string.Empty);
				GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.BLUESKY, 0);
			}
			if (kPacket.Result != 0)
				return;

			// The school flag and local ID are stored in the manager before the LocalCommunity3
			// dialog is opened, so both are already in place when the form comes up.
			NrTSingleton<LocalCommunityManager>.Instance.SetIsSchool(kPacket.IsSchool);

			NrTSingleton<LocalCommunityManager>.Instance.SetLocalID(kPacket.LocalID);

			UIFormManager.Instance.OpenUIForm<LocalCommunityDlg>("LocalCommunity3", TsLoadRequest.LoadType.None, "UI Root (2D)");

			// The achievement is recorded only on a successful join, because every failure has
			// already returned above.
			NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.LOCAL_COMMUNITY_ALL_RANK, 1);
		}

		/// <summary>
		/// On success the whole info packet is handed to the dialog. If the dialog is not open, the
		/// data is dropped, because nothing is stored in the manager here.
		/// </summary>
		public static void GS_LOCAL_COMMUNITY_INFO_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_LOCAL_COMMUNITY_INFO_GET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_LOCAL_COMMUNITY_INFO_GET_ACK>();
			// A nonzero result ends the handler without touching the UI.
			if (kPacket.Result != 0)
				return;

			LocalCommunityDlg localCommunityDlg = UIFormManager.Instance.GetUIForm<LocalCommunityDlg>("LocalCommunity3", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != localCommunityDlg)
			{
				localCommunityDlg.UpdateInfo(kPacket);
			}
		}

		public static void GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// There is no Result check, so the loading spinner is hidden and the list is processed
			// on every reply.
			GAME.GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_ACK>();
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
			// MaxCnt is stored before the records are added, so the manager knows the full list
			// size while it is filling in this page.
			NrTSingleton<LocalCommunityManager>.Instance.SetMaxCntRankingInfo(kPacket.MaxCnt);

			// The records follow the header in the same packet stream, so exactly Cnt GetPacket
			// calls must be made in order. With Cnt 0, only MaxCnt is updated and the dialog still
			// refreshes.
			for (int i = 0; i < kPacket.Cnt; i++)
			{
				COMMON.LOCAL_COMMUNITY_RANKING_INFO info = kDeserializePacket.GetPacket<COMMON.LOCAL_COMMUNITY_RANKING_INFO>();
				// Each ranking record is keyed by its LocalID in the manager.
				NrTSingleton<LocalCommunityManager>.Instance.AddCommunityRankInfo(info.LocalID, info);
			}

			LocalCommunityDlg localCommunityDlg = UIFormManager.Instance.GetUIForm<LocalCommunityDlg>("LocalCommunity3", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != localCommunityDlg)
			{
				localCommunityDlg.UpdateAllRankingList();
			}
		}

		/// <summary>
		/// Reads, stores and refreshes the same way as the all-rank handler. It differs only in
		/// calling UpdateRankingList instead of UpdateAllRankingList.
		/// </summary>
		public static void GS_LOCAL_COMMUNITY_RANK_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_LOCAL_COMMUNITY_RANK_LIST_GET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_LOCAL_COMMUNITY_RANK_LIST_GET_ACK>();
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
			NrTSingleton<LocalCommunityManager>.Instance.SetMaxCntRankingInfo(kPacket.MaxCnt);
			for (int i = 0; i < kPacket.Cnt; i++)
			{
				COMMON.LOCAL_COMMUNITY_RANKING_INFO info = kDeserializePacket.GetPacket<COMMON.LOCAL_COMMUNITY_RANKING_INFO>();
				NrTSingleton<LocalCommunityManager>.Instance.AddCommunityRankInfo(info.LocalID, info);
			}

			LocalCommunityDlg localCommunityDlg = UIFormManager.Instance.GetUIForm<LocalCommunityDlg>("LocalCommunity3", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != localCommunityDlg)
			{
				localCommunityDlg.UpdateRankingList();
			}
		}

		/// <summary>
		/// Member records are keyed by UID rather than LocalID. The member maximum goes through
		/// SetMaxCntMemberInfo, which is separate from the ranking maximum.
		/// </summary>
		public static void GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_ACK>();
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
			NrTSingleton<LocalCommunityManager>.Instance.SetMaxCntMemberInfo(kPacket.MaxCnt);
			for (int i = 0; i < kPacket.Cnt; i++)
			{
				COMMON.LOCAL_COMMUNITY_MEMBER_INFO info = kDeserializePacket.GetPacket<COMMON.LOCAL_COMMUNITY_MEMBER_INFO>();
				NrTSingleton<LocalCommunityManager>.Instance.AddCommunityMemberInfo(info.UID, info);
			}

			LocalCommunityDlg localCommunityDlg = UIFormManager.Instance.GetUIForm<LocalCommunityDlg>("LocalCommunity3", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != localCommunityDlg)
			{
				localCommunityDlg.UpdateMemberList();
			}
		}

		/// <summary>
		/// Applies a successful protect cash reward: it updates the user's protect counters and
		/// territory cash, refreshes the resource displays, plays a sound on whichever main UI is
		/// open, and shows a two-line system message.
		/// </summary>
		public static void GS_PROTECT_CASH_REWARD_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PROTECT_CASH_REWARD_GET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PROTECT_CASH_REWARD_GET_ACK>();
			if (kPacket.Result != 0)
				return;

			NrTSingleton<CUser>.Instance.ProtectReceivedCash = kPacket.ReceivedCash;
			NrTSingleton<CUser>.Instance.ProtectTotalConnectTime = kPacket.TotalConnectTime;
			// DateTime ticks are 100 ns units, so dividing by 10000 gives milliseconds. The start
			// time is reset to the local clock at the moment of receipt.
			NrTSingleton<CUser>.Instance.ProtectConnectStartTime = System.DateTime.Now.Ticks / 10000L;

			// Territory cash is set before UpdateUI and UpdateResourceUI so that both refreshes
			// show the new amount.
			NrTSingleton<CTerritory>.Instance.SetCash(kPacket.Cash);

			NrTSingleton<CTerritory>.Instance.UpdateUI();
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mainDlg)
			{
				AudioManager.Instance.PlayUI(mainDlg.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);
			}

			// The normal main UI and the PVP main UI are looked up independently. Whichever ones
			// are open each play the sound, and only the PVP one also refreshes its cash display.
			PVP_MainUIDlg PVPMainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if (null != PVPMainUIDlg)
			{
				PVPMainUIDlg.UpdateCash();
				AudioManager.Instance.PlayUI(PVPMainUIDlg.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);
			}

			string szTemp1 = string.Empty;
			string szTemp2 = string.Empty;
			string szTemp3 = string.Empty;

			// Example: ReceivedCash 30 gives 20, which is positive, so the Notify 238 text is used
			// with 20 as its param. ReceivedCash of 50 or more gives zero or less, which selects
			// Notify 239 instead.
			int i32TodayTimeCnt = 50 - kPacket.ReceivedCash;

			szTemp1 = ValtaNix.NTextManager.Instance.GetText("Interface", "1674", string.Empty);
			// The first message line is the Interface 1674 text with the added cash amount put in
			// place of "param".
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szTemp2, szTemp1, "param", kPacket.CashAdd);

			if (0 < i32TodayTimeCnt)
			{
				szTemp1 = ValtaNix.NTextManager.Instance.GetText("Notify", "238", string.Empty);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szTemp3, szTemp1, "param", i32TodayTimeCnt);
			}
			else
			{
				szTemp3 = ValtaNix.NTextManager.Instance.GetText("Notify", "239", string.Empty);
			}
			// Both lines go into a single BLUESKY system message, with the amount line first and
			// the remaining-count line second.
			GlobalFunc.SetSystemMessage(szTemp2, szTemp3, GameDef.eSYSTEM_MESSAGE_TYPE.BLUESKY, 0, string.Empty, string.Empty, string.Empty);
		}

		/// <summary>
		/// The packet body is read but none of its fields are used. The notify zeroes the received
		/// cash and connect time, restarts the start time in milliseconds, and turns on the
		/// REWARD_CASH alarm on every main UI that is open.
		/// </summary>
		public static void GS_PLUNDER_RESET_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PLUNDER_RESET_SET_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_PLUNDER_RESET_SET_NFY>();

			NrTSingleton<CUser>.Instance.ProtectReceivedCash = 0;
			NrTSingleton<CUser>.Instance.ProtectTotalConnectTime = 0;
			NrTSingleton<CUser>.Instance.ProtectConnectStartTime = System.DateTime.Now.Ticks / 10000L;

			MainDlg mainUIDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mainUIDlg)
			{
				mainUIDlg.ShowAlarmButton(MainDlg.eAlarmType.REWARD_CASH, true);
			}

			PVP_MainUIDlg PVPMainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if (null != PVPMainUIDlg)
			{
				PVPMainUIDlg.ShowAlarmButton(PVP_MainUIDlg.eAlarmType.REWARD_CASH, true);
			}
		}

		/// <summary>
		/// On success only the total connect time is replaced. The start time and received cash are
		/// left as they were.
		/// </summary>
		public static void GS_PROTECT_SAVE_CASH_REWARD_TIME_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PROTECT_SAVE_CASH_REWARD_TIME_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_PROTECT_SAVE_CASH_REWARD_TIME_NFY>();
			if (kPacket.Result != 0)
				return;

			NrTSingleton<CUser>.Instance.ProtectTotalConnectTime = kPacket.TotalConnectTime;
		}

		/// <summary>
		/// This handler has no Result check. The start time is set from the local clock, while the
		/// total time and received cash are taken from the packet.
		/// </summary>
		public static void GS_PROTECT_CASH_REWARD_INFO_RESET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_PROTECT_CASH_REWARD_INFO_RESET_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_PROTECT_CASH_REWARD_INFO_RESET_NFY>();

			NrTSingleton<CUser>.Instance.ProtectConnectStartTime = System.DateTime.Now.Ticks / 10000L;
			NrTSingleton<CUser>.Instance.ProtectTotalConnectTime = kPacket.TotalConnectTime;

			NrTSingleton<CUser>.Instance.ProtectReceivedCash = kPacket.ReceivedCash;
		}

		public static void GS_GENERAL_UPGRADE_ITEM_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_GENERAL_UPGRADE_ITEM_INFO_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_GENERAL_UPGRADE_ITEM_INFO_NFY>();

			// Count records follow the header. Each one is passed field by field to
			// GeneralUpgradeItemManager.SetInfo, with UnitKind as the first argument.
			for (int i = 0; i < kPacket.Count; ++i)
			{
				COMMON.GENERAL_UPGRADE_ITEM_INFO kItemInfomation = kDeserializePacket.GetPacket<COMMON.GENERAL_UPGRADE_ITEM_INFO>();
				NrTSingleton<GeneralUpgradeItemManager>.Instance.SetInfo(kItemInfomation.UnitKind, kItemInfomation.ItemKind, kItemInfomation.ItemCount, kItemInfomation.CompleteTime, kItemInfomation.State);

			}
		}

		/// <summary>
		/// Applies a successful upgrade-item give. Sounds are chosen by comparing the old local
		/// values with the packet's values, so those comparisons must run before the new values are
		/// stored.
		/// </summary>
		public static void GS_GENERAL_UPGRADE_ITEM_GIVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_GENERAL_UPGRADE_ITEM_GIVE_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_GENERAL_UPGRADE_ITEM_GIVE_ACK>();
			if (kPacket.Result != 0)
				return;

			// 장수 정보.
			int currentLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kPacket.UnitKind);
			// currentLevel was read before SetLevel, so the comparison near the end can detect a
			// level gain. If the unit group is missing, the level and exp are not applied, but the
			// later comparison still runs against the packet level.
			CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kPacket.UnitKind);
			if (unitGroup != null)
			{
				unitGroup.SetLevel(kPacket.UnitLevel);
				unitGroup.SetExp(kPacket.UnitExp);
			}

			// 아이템.
			Item preItem = NrTSingleton<Inventory>.Instance.GetItem(kPacket.ItemKind, kPacket.ItemLevel);
			if (null != preItem)
			{
				// Example: holding 5 and the server reports 4 means the count dropped, so the
				// general gift sound plays. An equal or higher count plays nothing. If the item is
				// not found locally, no sound plays.
				if (preItem.num > kPacket.ItemCount)
				{
					// 소비 아이템.
					AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_GIFT_GENERAL", AudioManager.ePlayType.OVERLAP);
				}
			}

			// 캐시.
			int cashInfo = NrTSingleton<CUser>.Instance.Cash;
			// The old CUser.Cash is compared with the packet cash, and the jewel sound plays only
			// when it decreased. The new cash is stored afterwards through CTerritory.SetCash.
			if (cashInfo > kPacket.Cash)
			{
				//보석 사용
				AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_GIFT_JEWEL", AudioManager.ePlayType.OVERLAP);
			}

			// The inventory count and cash are written only after both sound checks, because
			// writing them first would make the comparisons see the new values.
			NrTSingleton<Inventory>.Instance.SetItem(kPacket.ItemKind, kPacket.ItemLevel, kPacket.ItemCount);
			NrTSingleton<CTerritory>.Instance.SetCash(kPacket.Cash);

			// UI 갱신.
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
			// 제공 아이템.
			NrTSingleton<GeneralUpgradeItemManager>.Instance.SetInfo(kPacket.UnitKind, kPacket.ReqItemKind, kPacket.ReqItemCount, kPacket.CompleteTime, kPacket.State);

			// 장수 변경.
			GeneralInfoDlg generalInfoUI = UIFormManager.Instance.FindUIForm<GeneralInfoDlg>("GeneralInfo_New4");
			if (null != generalInfoUI)
			{
				generalInfoUI.OnGeneralUpgradeFinished(kPacket.UnitKind);
			}

			// Example: currentLevel 3 and packet UnitLevel 4 opens the level-up dialog for this
			// unit. If the levels are equal, no dialog opens.
			if (currentLevel < kPacket.UnitLevel)
			{
				ExploitLvUpSuccessDlg pDlg = UIFormManager.Instance.OpenUIForm<ExploitLvUpSuccessDlg>("ExploitLvUpSuccess", TsLoadRequest.LoadType.None, "UI Root (2D)");
				if (null != pDlg)
				{
					pDlg.SetData(kPacket.UnitKind, true);
				}
			}
		}

		/// <summary>
		/// On success it stores the new cash and upgrade item info, plays the jewel-use sound
		/// whatever the values are, and tells an open general info dialog that the upgrade
		/// finished.
		/// </summary>
		public static void GS_GENERAL_UPGRADE_WAIT_TIME_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_GENERAL_UPGRADE_WAIT_TIME_COMPLETE_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_GENERAL_UPGRADE_WAIT_TIME_COMPLETE_ACK>();
			if (kPacket.Result != 0)
				return;

			// 캐시.
			NrTSingleton<CTerritory>.Instance.SetCash(kPacket.Cash);
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

			// 제공 아이템.
			NrTSingleton<GeneralUpgradeItemManager>.Instance.SetInfo(kPacket.UnitKind, kPacket.ReqItemKind, kPacket.ReqItemCount, kPacket.CompleteTime, kPacket.State);

			// 장수 변경.
			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_JEWEL_USE", AudioManager.ePlayType.OVERLAP);

			GeneralInfoDlg generalInfoUI = UIFormManager.Instance.FindUIForm<GeneralInfoDlg>("GeneralInfo_New4");
			if (null != generalInfoUI)
			{
				generalInfoUI.OnGeneralUpgradeFinished(kPacket.UnitKind);
			}
		}

		/// <summary>
		/// On success it stores the new upgrade item info and notifies the general info dialog.
		/// Cash, sound and resource UI are not touched here.
		/// </summary>
		public static void GS_GENERAL_UPGRADE_WAIT_TIME_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_GENERAL_UPGRADE_WAIT_TIME_SET_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_GENERAL_UPGRADE_WAIT_TIME_SET_NFY>();
			if (kPacket.Result != 0)
				return;

			NrTSingleton<GeneralUpgradeItemManager>.Instance.SetInfo(kPacket.UnitKind, kPacket.ReqItemKind, kPacket.ReqItemCount, kPacket.CompleteTime, kPacket.State);

			GeneralInfoDlg generalInfoUI = UIFormManager.Instance.FindUIForm<GeneralInfoDlg>("GeneralInfo_New4");
			if (null != generalInfoUI)
			{
				generalInfoUI.OnGeneralUpgradeFinished(kPacket.UnitKind);
			}
		}

		/// <summary>
		/// The packet body is never read. The NEWS menu notice is set on and the news button is
		/// shown on whichever main UIs are open.
		/// </summary>
		public static void GS_SEND_NEWS_NFY(NkDeserializePacket kDeserializePacket)
		{
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.NEWS, true);

			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mainDlg)
			{
				mainDlg.ShowNewsButton(true);
			}

			PVP_MainUIDlg pVP_MainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if (null != pVP_MainUIDlg)
			{
				pVP_MainUIDlg.ShowNewsButton(true);
			}
		}

		public static void GS_EVENTINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_EVENTINFO_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_EVENTINFO_NFY>();

			// All stored events are cleared first, so the packet replaces the whole list. A Count
			// of 0 leaves the manager empty.
			NrTSingleton<EventInfoManager>.Instance.RemoveAllEvent();
			for (int i = 0; i < kPacket.Count; ++i)
			{
				COMMON.EVENT_INFO eventInfo = kDeserializePacket.GetPacket<COMMON.EVENT_INFO>();
				NrTSingleton<EventInfoManager>.Instance.AddEvent(eventInfo.EventIdx, eventInfo);
			}

			EventDlg evenetUI = UIFormManager.Instance.FindUIForm<EventDlg>("Events2");
			if (null != evenetUI)
			{
				evenetUI.SetData();
			}


			// The EVENT notice is on if either the event info manager reports something to show or
			// the ranking event is in progress. Otherwise it is turned off. The main UIs then
			// redraw their event button from that state.
			bool isEvent = NrTSingleton<EventInfoManager>.Instance.IsShow() || MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng();
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.EVENT, isEvent);

			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mainDlg)
			{
				mainDlg.ShowEventButton();
			}

			PVP_MainUIDlg pVP_MainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if (null != pVP_MainUIDlg)
			{
				pVP_MainUIDlg.ShowEventButton();
			}
		}

		public static void GS_VIP_EXP_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_VIP_EXP_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_VIP_EXP_NFY>();
			// The VIP exp is stored before the event dialog refreshes, so SetData runs after the
			// new value is in place.
			NrTSingleton<CUser>.Instance.VipExp = kPacket.VipExp;

			EventDlg evenetUI = UIFormManager.Instance.FindUIForm<EventDlg>("Events2");
			if (null != evenetUI)
			{
				evenetUI.SetData();
			}
		}

		public static void GS_BILLING_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_BILLING_INFO_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_BILLING_INFO_NFY>();
			// The billing list is fully replaced. Records that come back null are skipped but
			// still count toward Count, so the read loop stays aligned with the packet.
			NrTSingleton<BillingInfoManager>.Instance.RemoveAll();
			for (int i = 0; i < kPacket.Count; ++i)
			{
				COMMON.BILLING_INFO billingInfo = kDeserializePacket.GetPacket<COMMON.BILLING_INFO>();
				if (null == billingInfo)
					continue;

				// Billing records are keyed by CASHKIND.
				NrTSingleton<BillingInfoManager>.Instance.AddInfo(billingInfo.CASHKIND, billingInfo);
			}
		}

		public static void GS_EVENT_PACKAGE_GOODS_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_EVENT_PACKAGE_GOODS_INFO_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_EVENT_PACKAGE_GOODS_INFO_NFY>();
			// Replaces the package goods list the same way as the billing list: clear it, then add
			// every non-null record keyed by CASHKIND.
			NrTSingleton<EventPackageGoodsInfoManager>.Instance.RemoveAll();
			for (int i = 0; i < kPacket.Count; ++i)
			{
				COMMON.EVENT_PACKAGE_GOODS_INFO packageGoodsInfo = kDeserializePacket.GetPacket<COMMON.EVENT_PACKAGE_GOODS_INFO>();
				if (null == packageGoodsInfo)
					continue;

				NrTSingleton<EventPackageGoodsInfoManager>.Instance.AddInfo(packageGoodsInfo.CASHKIND, packageGoodsInfo);
			}
		}

		public static void GS_REVIEW_REWARD_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_REVIEW_REWARD_INFO_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_REVIEW_REWARD_INFO_NFY>();
			// IsLoginComplete is reset to false on each info notify. Only the value 1 counts as
			// the reward being taken, and any other value maps to false.
			NrTSingleton<ReviewPromotionManager>.Instance.IsLoginComplete = false;
			NrTSingleton<ReviewPromotionManager>.Instance.IsGetReward = (kPacket.IsGetReward == 1) ? true : false;
		}

		public static void GS_REVIEW_REWARD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_REVIEW_REWARD_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_REVIEW_REWARD_ACK>();
			NrTSingleton<ReviewPromotionManager>.Instance.IsGetReward = (kPacket.IsGetReward == 1) ? true : false;
			// TotalCash replaces the territory cash, and then both resource displays and, if it is
			// open, the PVP cash display are refreshed.
			NrTSingleton<CTerritory>.Instance.SetCash(kPacket.TotalCash);
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

			PVP_MainUIDlg pPVPMainUIDlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != pPVPMainUIDlg)
			{
				pPVPMainUIDlg.UpdateCash();
			}
		}

		public static void GS_UNIT_TRAINING_START_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_UNIT_TRAINING_START_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_UNIT_TRAINING_START_ACK>();
			// The handler stops when result is nonzero or when either the building or its training
			// worker cannot be found.
			if (kPacket.result != 0)
				return;

			CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.buildID);
			if (pBuilding == null)
				return;

			TerritoryUnitTrainingWorker pWorker = pBuilding.getUnitTrainingWorker();
			if (pWorker == null)
				return;




			// The previous amount is captured before SetRice overwrites it, so the consumption
			// event below can report the difference.
			int previousGold = NrTSingleton<CTerritory>.Instance.GetRice();
			// 가용 자원 변경
			NrTSingleton<CTerritory>.Instance.SetRice(kPacket.gold, null, true);
			NrTSingleton<CTerritory>.Instance.set_horse_num(kPacket.horse);



			long serverTime = PublicMethod.time();
			// The packet times are added to PublicMethod.time() to give absolute values, and those
			// are passed to the worker.
			long latestTrainingCompleted = kPacket.latestTrainingCompleted + serverTime;
			long beginTrainingTime = kPacket.beginTrainingTime + serverTime;

			// The worker is given the new times, then Clear is called, and then its unit list is
			// rebuilt from the packet.
			pWorker.Set(latestTrainingCompleted, beginTrainingTime);
			pWorker.Clear();

			// The loop stops at the first zero unit kind. Slots after it are ignored even if they
			// are nonzero. Build time for each kind comes from the SIEGE unit table at the unit's
			// current territory level.
			for (int i = 0; i < kPacket.unitkind.Length; ++i)
			{
				if (kPacket.unitkind[i] == 0)
					break;

				BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kPacket.unitkind[i], NrTSingleton<CTerritory>.Instance.GetUnitLevel(kPacket.unitkind[i]), BaseTable.NrUnitInfoType.SIEGE);
				pWorker.AddUnit(kPacket.unitkind[i], kPacket.unitnum[i], info.MakeTime);
			}

			MakeUnitDlg dlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
			// The make-unit dialog switches mode only when it is showing this same building. It
			// goes into training mode if any unit kinds are queued and into none mode otherwise.
			if (null != dlg && dlg.GetSelectedBuilding() == pBuilding)
			{
				if (pWorker.getTrainingUnitKindNum() > 0)
					dlg.switchUnitTrainingMode();
				else
					dlg.switchUnitTrainingNoneMode();
			}

			// The value sent is gold minus previousGold. Example: 1000 before and 700 after gives
			// -300.
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "consume", (long)(-(previousGold - kPacket.gold)));

			MainDlg mdlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mdlg)
			{
				mdlg.ShowGuideButton(true);
			}
		}

		/// <summary>
		/// On success it stops the building's training worker. A missing building or worker is
		/// skipped without any message.
		/// </summary>
		public static void GS_UNIT_TRAINING_STOP_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_UNIT_TRAINING_STOP_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_UNIT_TRAINING_STOP_ACK>();
			if (kPacket.result != 0)
				return;

			CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.buildID);
			if (pBuilding != null)
			{
				TerritoryUnitTrainingWorker pWorker = pBuilding.getUnitTrainingWorker();
				if (pWorker != null)
					pWorker.Stop();
			}
		}

		/// <summary>
		/// On success it restarts the building's training worker. It handles a missing building or
		/// worker the same way as the stop handler.
		/// </summary>
		public static void GS_UNIT_TRAINING_RESTART_ACK(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_UNIT_TRAINING_RESTART_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_UNIT_TRAINING_RESTART_ACK>();
			if (kPacket.result != 0)
				return;

			CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.buildID);
			if (pBuilding != null)
			{
				TerritoryUnitTrainingWorker pWorker = pBuilding.getUnitTrainingWorker();
				if (pWorker != null)
					pWorker.Restart();
			}
		}

		/// <summary>
		/// This notify has no result check. It rebuilds the training queue and then adds the
		/// finished units reported by the server.
		/// </summary>
		public static void GS_UNIT_TRAINING_COMPLETED_NFY(NkDeserializePacket kDeserializePacket)
		{
			GAME.GS_UNIT_TRAINING_COMPLETED_NFY kPacket = kDeserializePacket.GetPacket<GAME.GS_UNIT_TRAINING_COMPLETED_NFY>();

			CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.buildID);
			if (pBuilding == null)
				return;

			TerritoryUnitTrainingWorker pWorker = pBuilding.getUnitTrainingWorker();
			if (pWorker == null)
				return;

			long serverTime = PublicMethod.time();
			long latestTrainingCompleted = kPacket.latestTrainingCompleted + serverTime;
			long beginTrainingTime = kPacket.beginTrainingTime + serverTime;

			pWorker.Set(latestTrainingCompleted, beginTrainingTime);
			pWorker.Clear();

			// At most 30 slots are scanned, and the scan stops at the first zero kind, the same as
			// the start handler.
			for (int i = 0; i < 30; ++i)
			{
				if (kPacket.unitKind_training[i] == 0)
					break;

				BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kPacket.unitKind_training[i], NrTSingleton<CTerritory>.Instance.GetUnitLevel(kPacket.unitKind_training[i]), BaseTable.NrUnitInfoType.SIEGE);
				pWorker.AddUnit(kPacket.unitKind_training[i], kPacket.unitNum_training[i], info.MakeTime);
			}

			// unitNum UNIT_INFO records follow in the stream. Each gives a unit kind and its total
			// count according to the server.
			for (int i = 0; i < kPacket.unitNum; ++i)
			{
				COMMON.UNIT_INFO unit_info = kDeserializePacket.GetPacket<COMMON.UNIT_INFO>();

				// Only the shortfall is added. Example: server count 5 and local count 3 adds 2
				// camp units. If the local count is equal or higher, count is zero or less and
				// nothing is added.
				int count = unit_info.i32Cnt - NrTSingleton<CTerritory>.Instance.GetUnitCount(unit_info.i32UnitKind);

				for (int j = 0; j < count; ++j)
				{
					NrTSingleton<CTerritory>.Instance.AddCampUnit(unit_info.i32UnitKind, pBuilding, false);
				}

				// The trigger event and guide check run once per record, even when no unit was
				// added.
				EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_UnitTrainingComplete), new object[] { unit_info.i32UnitKind });
				NrTSingleton<NpcGuide>.Instance.CheckCondition();
			}

			// The make-unit dialog is only moved to none mode when the queue is empty and the
			// dialog shows this building. A queue that still has units leaves the dialog as it is.
			if (pWorker.getTrainingUnitKindNum() <= 0)
			{
				MakeUnitDlg dlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
				if (null != dlg && dlg.GetSelectedBuilding() == pBuilding)
				{
					dlg.switchUnitTrainingNoneMode();
				}
			}
		}
	}
}
