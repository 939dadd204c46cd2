/*
 * Builds the ranking event detail window, which has two tabs. The event information tab shows base
 * reward slots, a scrollable ranking reward list and score descriptions. The ranking information
 * tab shows one button per event state and a leaderboard grid. BindUIControls fills the base
 * reward slots from the reward tables and binds everything, and Open points the view at the daily
 * event and rebuilds the event buttons. Each scroll grid is set up the first time its tab's toggle
 * turns on. The leaderboard fills only after a request to the ranking manager, through
 * RefreshHalloffameList, RefreshToTalRankList or AddDailyTopRanking.
 */
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankingEventDetailDlg : UIForm
{
	#region Bind UIControls

	public static string FORM_NAME = "Events_Ranking_Detail";

	private UIButtonEx m_Btn_Close;

	// 토글
	private UIToggle m_Toggle_EventInfo;
	private UIToggle m_Toggle_RankingInfo;

	// Tab
	private Transform m_Trans_EventInfoTab;
	private Transform m_Trans_RankingInfoTab;

	/// <summary>
	/// Info-table row for the current daily event type, loaded in Open and used for the window
	/// title.
	/// </summary>
	private NrRankingEventInfo m_DailyRankingEventInfo = null;

	#region EventListRanking
	private UIButtonEx m_Btn_TotalRank;
	private UILabel	m_Label_Tile;
	private UIScrollViewEx	m_ScrollView_Rank;
	private ScrollGrid.CustomGrid	m_Grid_Rank;
	private Transform	m_Trans_RankContent;
	/// <summary>
	/// Set once the rank grid has been initialised on the first showing of the ranking tab, so that
	/// Init runs only once.
	/// </summary>
	private bool m_bGridInit_Rank = false;
	/// <summary>
	/// Start time of the event whose leaderboard is shown, where 0 selects the total ranking. Open
	/// sets it to the daily start time, OnClickEvent to the clicked button's time, and
	/// OnClickTotalRank back to 0.
	/// </summary>
	private long m_i64ViewEventTime = 0;
	#endregion
	#region EventListDaily
	private UILabel m_Label_EventInfo;
	private UIScrollViewEx m_ScrollView_Reward;
	private ScrollGrid.CustomGrid m_Grid_Reward;
	private Transform m_Trans_RewardContent;
	/// <summary>
	/// Same once-only guard as m_bGridInit_Rank, for the reward grid in the event info tab.
	/// </summary>
	private bool m_bGridInit_Reward = false;
	private UILabel m_Label_HowtogetScore;
	// 토글
	private UIToggle	m_Toggle_DailyReward;
	private UIToggle	m_Toggle_WeekReward;
	// 계속누적되는공헌도 일 경우에만 키는 문구
	private Transform m_Trans_TotalRankingNotice;

	#endregion
	#endregion

	#region Init

	/// <summary>
	/// Binds every control and fills the base reward slots from the reward tables. It also runs
	/// RefreshEventList once, so the event buttons exist before Open refreshes them again.
	/// </summary>
	public override void BindUIControls()
	{
		base.BindUIControls();
		Transform Win = UIObject.transform.FindChild("Win");
		//닫기
		BindControl(Win, ref m_Btn_Close, "CloseButton");

		BindControl(Win, ref m_Label_Tile, "Label_Title");

		// 토글
		BindControl(UIObject.transform, ref m_Toggle_EventInfo, "Checkbox_EventInfo");
		BindControl(UIObject.transform, ref m_Toggle_RankingInfo, "Checkbox_RankingInfo");

		// 탭
		BindControl(UIObject.transform, ref m_Trans_EventInfoTab, "EventInfoTab");
		BindControl(UIObject.transform, ref m_Trans_RankingInfoTab, "RankingInfoTab");

		#region EventListDaily

		BindControl(m_Trans_EventInfoTab.FindChild("Event"), ref m_Label_EventInfo, "Label_EventInfo");
		BindControl(m_Trans_EventInfoTab, ref m_Trans_TotalRankingNotice, "TotalRankingNotice");

		//EventListDaily_Reward_ImageSetting
		Transform Trans_Reward = m_Trans_EventInfoTab.FindChild("Reward");

		Transform Trans_RewardGrid = Trans_Reward.FindChild("RewardGrid");
		int iRewardGridChildCount = Trans_RewardGrid.transform.childCount;

		// 지금 기본 보상 슬롯은 전부 4개로 되어있지만, 늘어날때 처리
		// 슬롯개수보다 보상개수가 많다면,
		List<int> RewardList = NrTSingleton<TableRankingEventReward_Base>.Instance.GetRewardStepList();
		int TotalRewardCount = RewardList.Count;
		RewardList.Sort((int data1, int data2) =>
		{
			return data1.CompareTo(data2);
		});

		// Clones the first slot until there is one slot per reward step. Example: 6 steps and 4
		// slots give NeedRewardSlot 2, which adds copies named with _Clone_0 and _Clone_1 after
		// the first slot's name. With no slot to copy, nothing is cloned.
		int NeedRewardSlot = TotalRewardCount - iRewardGridChildCount;
		if (NeedRewardSlot > 0 && iRewardGridChildCount > 0)
		{
			for (int i = 0; i < NeedRewardSlot; ++i)
			{
				GameObject gameObject = Trans_RewardGrid.transform.GetChild(0).gameObject;
				GameObject go = Instantiate(gameObject) as GameObject;
				go.transform.parent = gameObject.transform.parent;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				go.name = string.Format("{0}_Clone_{1}", gameObject.name, i);
			}
		}
		// 보상 슬롯 개수 체크 ( 기본보상슬롯개수 == 테이블에서 읽어온 레벨 스텝 )
		if (RewardList.Count == Trans_RewardGrid.childCount)
		{
			// Rewards already placed in a slot, so that each later slot takes the next matching
			// table entry instead of repeating one.
			List<NrRankingEventReward_Base> ShowRewardList = new List<NrRankingEventReward_Base>();

			int _RewardType = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyType();

			for (int jj = 0; jj < Trans_RewardGrid.childCount; ++jj)
			{
				Transform slot = Trans_RewardGrid.GetChild(jj);
				// The same list for the daily type is fetched for every slot; a null list leaves
				// that slot as the prefab has it.
				List<NrRankingEventReward_Base> list = NrTSingleton<TableRankingEventReward_Base>.Instance.Get(_RewardType);
				if (list == null) continue;

				UILabel labelScore = slot.FindChild("Label_Score").GetComponent<UILabel>();
				UISprite spriteItem = slot.FindChild("Sprite_RewardImage").GetComponent<UISprite>();
				UILabel labelItemNum = slot.FindChild("Label_RewardNum").GetComponent<UILabel>();
				UILabel labelItemLevel = slot.FindChild("Label_Level").GetComponent<UILabel>();

				// PVP events match the manager's start PVP level against a half-open range: with
				// MIN 10 and MAX 20, levels 10 to 19 match and 20 does not. Other types need an
				// exact palace level match. In both cases the first unused match fills the slot
				// and the scan stops, so with 2 matches and 4 slots, slots 0 and 1 are filled and
				// slots 2 and 3 keep their prefab content.
				if (_RewardType == (int)RankingEventManager.eEventType.ET_PVPSOLO_LEVEL)
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStartPVPLevel() >= list[i].PVP_LEVEL_MIN
							&& MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStartPVPLevel() < list[i].PVP_LEVEL_MAX)
						{
							// 만약 이전에 출력한 데이터라면 스킵처리.
							if (ShowRewardList.Contains(list[i]))
								continue;

							// 출력 처리
							BaseRewardBindControl(list[i], labelItemLevel, labelItemNum, labelScore, spriteItem);
							ShowRewardList.Add(list[i]);
							break;
						}
					}				
				}
				else
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStartPalaceLevel() == list[i].PALACE_LEVEL)
						{
							// 만약 이전에 출력한 데이터라면 스킵처리.
							if (ShowRewardList.Contains(list[i]))
								continue;

							// 출력 처리
							BaseRewardBindControl(list[i], labelItemLevel, labelItemNum, labelScore, spriteItem);
							ShowRewardList.Add(list[i]);
							break;
						}
					}
				}
			}

			// 기본이벤트를 제외한 보상목록이 없고 진행중인 상태일때만,
			bool _NoticeOn = (ShowRewardList.Count == 0 && MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
			// The notice shows only when no slot got a reward while the event is running. Its text
			// depends on whether the daily type is the PVP level event.
			m_Trans_EventInfoTab.FindChild("Notice").gameObject.SetActive(_NoticeOn);
			if (_NoticeOn)
			{
				if (_RewardType == (int)RankingEventManager.eEventType.ET_PVPSOLO_LEVEL)
				{
					// 이벤트 대상의 보상처리가 출력되지 않는다면, 해당 대관 없음 문구 출력
					m_Trans_EventInfoTab.Find("Notice/Label_Notice").GetComponent<UILabel>().text = NTextManager.Instance.GetText("Interface", 2093);
				}
				else
				{
					// 이벤트 대상의 보상처리가 출력되지 않는다면, 해당 대관 없음 문구 출력
					m_Trans_EventInfoTab.Find("Notice/Label_Notice").GetComponent<UILabel>().text = NTextManager.Instance.GetText("Interface", 2040);
				}
			}
		}

		Transform Trans_HowtogetScore = m_Trans_EventInfoTab.FindChild("HowtogetScore");
		// 랭킹 획득법 문구 출력 Label
		m_Label_HowtogetScore = Trans_HowtogetScore.FindChild("TextPanel").FindChild("Label_HowtogetScore").GetComponent<UILabel>();

		// 랭킹 보상 목록
		Transform Trans_RankingReward = m_Trans_EventInfoTab.FindChild("RankingReward");
		m_ScrollView_Reward = Trans_RankingReward.FindChild("DragPanel").GetComponent<UIScrollViewEx>();
		m_Grid_Reward = m_ScrollView_Reward.transform.FindChild("EventRankingRewardGrid").GetComponent<ScrollGrid.CustomGrid>();
		m_Trans_RewardContent = m_Grid_Reward.transform.FindChild("EventRankingRewardContents");
		// The row template gets the reward row component here; the reward grid receives this
		// template in OnClickToggleEventInfo.
		m_Trans_RewardContent.gameObject.AddComponent<CGF_RankingEvent_RewardDlg>();

		// 보상 토글
		BindControl(m_Trans_EventInfoTab, ref m_Toggle_DailyReward, "Checkbox_NowEventRewardInfo");
		BindControl(m_Trans_EventInfoTab, ref m_Toggle_WeekReward, "Checkbox_TotalEventRewardInfo");
		#endregion

		// Builds the event buttons now; Open calls this again each time the window opens.
		RefreshEventList();

		#region RankingInfo
		// 전체이벤트보기 버튼( 데일리 랭킹 출력 안됨, 버튼이용 = 총 누적 랭킹 출력됨 )
		Transform Trans_TotalBtn = m_Trans_RankingInfoTab.FindChild("EventListBtn_Total");
		BindControl(Trans_TotalBtn, ref m_Btn_TotalRank, "Sprite_ContentsFrame2");

		// 이벤트 랭킹 이미지( 데일리, 총 랭킹 출력 )
		Transform Trans_EventRankings = m_Trans_RankingInfoTab.FindChild("EventRanking");

		BindControl(Trans_EventRankings, ref m_ScrollView_Rank, "DragPanel");
		BindControl(m_ScrollView_Rank.transform, ref m_Grid_Rank, "EventRankingGrid");
		BindControl(m_Grid_Rank.transform, ref m_Trans_RankContent, "EventRankingContents");
		// The leaderboard row template gets its row component here; the rank grid receives this
		// template in OnClickToggleRankingInfo.
		m_Trans_RankContent.gameObject.AddComponent<CGF_RankingEvent_RankingDlg>();
		#endregion

		// An NGUI toggle with startsActive begins checked, so the window starts on the event info
		// tab.
		m_Toggle_EventInfo.startsActive = true;
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();
		// 이벤트 정보
		BindEvent(m_Toggle_EventInfo, OnClickToggleEventInfo);
		// 랭킹 정보
		BindEvent(m_Toggle_RankingInfo, OnClickToggleRankingInfo);

		//종합순위이벤트
		BindEvent(m_Btn_TotalRank, OnClickTotalRank);

		//닫기
		BindEvent(m_Btn_Close, Close);

		// DailyReward
		BindEvent(m_Toggle_DailyReward, OnClickDailyReward);
		// WeekReward
		BindEvent(m_Toggle_WeekReward, OnClickWeekReward);

	}

	#endregion
	#region Open, Close

	public override void Open()
	{
		base.Open();
		// Each opening resets the view to the daily event, so the ranking tab then shows that
		// event's hall of fame.
		m_i64ViewEventTime = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyStartTime();
		m_DailyRankingEventInfo = NrTSingleton<TableRankingEventInfo>.Instance.Get(MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyType());
		m_Label_Tile.text = NTextManager.Instance.GetText(m_DailyRankingEventInfo.TITLE_LANG_TYPE, m_DailyRankingEventInfo.TITLE_LANG_IDX);
		RefreshEventList();
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();
	}
	#endregion

	#region EventList

	/// <summary>
	/// Shows one button per event state held by the manager, cloning the first button when there
	/// are too few and hiding any extras. Example: 5 states and 3 buttons clone 2 more, while 2
	/// states and 3 buttons hide the third. Each visible button stores its event's start time for
	/// OnClickEvent.
	/// </summary>
	private void RefreshEventList()
	{
		int ListCount = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStateCnt();

		UIGrid ContentGrid = new UIGrid();
		BindControl(m_Trans_RankingInfoTab, ref ContentGrid, "EventListBtnGrid");

		// 이벤트 수
		int EventContentCount = ContentGrid.transform.childCount;
		int NeedSlot = ListCount - EventContentCount;

		if (EventContentCount > 0 && NeedSlot > 0)
		{
 			for (int i = 0; i < NeedSlot; ++i)
 			{
 				GameObject gameObject = ContentGrid.transform.GetChild(0).gameObject;
 				GameObject go = Instantiate(gameObject) as GameObject;
 				go.transform.parent = gameObject.transform.parent;
 				go.transform.localPosition = Vector3.zero;
 				go.transform.localScale = Vector3.one;
 				go.name = string.Format("{0}_Clone_{1}", gameObject.name, i);
			}
		}

		for (int i = 0; i < ContentGrid.transform.childCount; ++i)
		{
			Transform Tran_Slot = ContentGrid.transform.GetChild(i);
			if (i >= ListCount)
			{
				Tran_Slot.gameObject.SetActive(false);
				continue;
			}
			else
			{
				Tran_Slot.gameObject.SetActive(true);
			}

			RANKING_EVENT_STATE_INFO EventInfo = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStateInfo(i);
			NrRankingEventInfo info = NrTSingleton<TableRankingEventInfo>.Instance.Get(EventInfo.i32EventType);

			Transform Trans_ing = Tran_Slot.FindChild("ing");
			// The ing marker follows the manager's running state for that event kind.
			Trans_ing.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng(info.EVENT_KIND));

			Transform Trans_Contents = Tran_Slot.FindChild("Sprite_ContentsFrame");

			UILabel Label_Title = new UILabel();
			BindControl(Trans_Contents, ref Label_Title, "Label_ContentsTitle");
			Label_Title.text = NTextManager.Instance.GetText(info.TITLE_LANG_TYPE, info.TITLE_LANG_IDX);

			UIButtonEx Btn_EventSlot = new UIButtonEx();
			BindControl(Tran_Slot, ref Btn_EventSlot, "Sprite_ContentsFrame");
			// The start time travels in the button's data and OnClickEvent reads it back as a
			// long.
			Btn_EventSlot.data = EventInfo.i64StartTime;
			BindEvent(Btn_EventSlot, OnClickEvent);

			UISprite Sprite_ContentIcon = Tran_Slot.Find("Sprite_ContentsFrame/Sprite_Contents").GetComponent<UISprite>();
			Sprite_ContentIcon.spriteName = info.IMG_NAME;
		}
	}

	#region Daily
	/// <summary>
	/// Fills one base reward slot. Cash, gold and item rewards are checked in that order, and each
	/// nonzero one overwrites the sprite and count, so an item reward wins over gold and gold wins
	/// over cash. The level label is shown only for item rewards, and it keeps its prefab text if
	/// the item table has no row for the kind.
	/// </summary>
	public void BaseRewardBindControl(NrRankingEventReward_Base info, UILabel level, UILabel num, UILabel score, UISprite sprite)
	{
		level.gameObject.SetActive(info.BASEREWARD_ITEMKIND != 0);
		score.text = info.REQUIRE_SCORE.ToString("n0");
		
		#region TextParser
		string FormetStr = NTextManager.Instance.GetText("Interface", 1976);
		string stSchedule = string.Empty;
		// The score text ends up as the interface format with its param replaced by the required
		// score.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref stSchedule,
														FormetStr,
														"param", info.REQUIRE_SCORE
														);
		score.text = string.Format("{0:N0}", stSchedule);
		#endregion

		
		if (info.BASEREWARD_CASH != 0) 
		{
			sprite.spriteName = "Icon_Jade"; 
			num.text = info.BASEREWARD_CASH.ToString("n0");
		}
		if (info.BASEREWARD_GOLD != 0) 
		{
			sprite.spriteName = "Icon_Rice";
			num.text = info.BASEREWARD_GOLD.ToString("n0");
		}
		if (info.BASEREWARD_ITEMKIND != 0)
		{
			BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(info.BASEREWARD_ITEMKIND);
			if (item != null)
			{
				sprite.spriteName = item.ITEM_IMAGE;
				level.text = string.Format("Lv.{0}", info.BASEREWARD_ITEMLEVEL.ToString("n0"));
				num.text = info.BASEREWARD_ITEMCOUNT.ToString("n0");
			}
		}

	
	}
	#endregion

	#region 전체이벤트보기 ( 데일리 랭킹 출력 안됨, 버튼이용 = 총 누적 랭킹 출력됨 )
	/// <summary>
	/// Appends one leaderboard row with the given rank after the rows already present, so repeated
	/// calls build the list one entry at a time. ClearRankGrid empties it beforehand when a fresh
	/// list is wanted. The scroll position is reset after every row.
	/// </summary>
	public void AddDailyTopRanking(int i32Rank, RANKING_EVENT_INFO info)
	{
		List<object> rankingData = new List<object>();

		CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo _tempData = new CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo();
		_tempData.BaseInfo = info;
		_tempData.i32Rank = i32Rank;
		rankingData.Add(_tempData);
		m_Grid_Rank.InsertRange(m_Grid_Rank._dataManager._TotalDataCount, rankingData);

		m_ScrollView_Rank.contentPivot = UIWidget.Pivot.BottomLeft;
		m_ScrollView_Rank.ResetPosition();
	}

	public void ClearRankGrid()
	{
		// Removes every row the grid's data manager counts, which leaves an empty leaderboard.
		m_Grid_Rank.RemoveRange(0, m_Grid_Rank._dataManager._TotalDataCount);
	}
	#endregion

	#endregion
	#region Close

	public override void Close()
	{
		base.Close();
	}

	#endregion
	
	private void OnClickToggleEventInfo()
	{
		// UIToggle.current is the toggle raising the change, so the tab follows its checked state.
		// On the first check only, the reward grid is initialised with no data and the row
		// template, the template itself is hidden, and the daily reward toggle is marked to start
		// checked.
		m_Trans_EventInfoTab.gameObject.SetActive(UIToggle.current.value);

		if (UIToggle.current.value && !m_bGridInit_Reward)
		{
			m_bGridInit_Reward = true;
			List<object> _list__ = new List<object>();
			m_Grid_Reward.Init(_list__, m_Trans_RewardContent.gameObject);
			m_Trans_RewardContent.gameObject.SetActive(false);

			m_ScrollView_Reward.contentPivot = UIWidget.Pivot.BottomLeft;
			m_ScrollView_Reward.ResetPosition();

			m_Toggle_DailyReward.startsActive = true;

		}
	}

	private void OnClickToggleRankingInfo()
	{
		m_Trans_RankingInfoTab.gameObject.SetActive(UIToggle.current.value);

		if (UIToggle.current.value)
		{
			if (!m_bGridInit_Rank)
			{
				m_bGridInit_Rank = true;
				List<object> _list__ = new List<object>();
				m_Grid_Rank.Init(_list__, m_Trans_RankContent.gameObject);
				m_Trans_RankContent.gameObject.SetActive(false);

				m_ScrollView_Rank.contentPivot = UIWidget.Pivot.BottomLeft;
				m_ScrollView_Rank.ResetPosition();
			}
			// Every time the tab is shown, the leaderboard is requested again for the event being
			// viewed, or the total ranking when the view time is zero. The server reply fills the grid.
			if (m_i64ViewEventTime == 0)
				MonoBehaviourSingleTon<RankingEventManager>.Instance.Send_GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ();
			else
				RefreshTopRanking(m_i64ViewEventTime);
		}
	}

	private void OnClickEvent()
	{
		long i64EventTime = (long)UIButtonEx.current.data;
		// A click on the event already being shown sends nothing. Any other click makes it the
		// viewed event and requests its hall of fame.
		if (m_i64ViewEventTime == i64EventTime)
		{
			return;
		}
		m_i64ViewEventTime = i64EventTime;
		RefreshTopRanking(m_i64ViewEventTime);
	}

	public void RefreshTopRanking(long i64EventTime)
	{
		// Only sends the request; RefreshHalloffameList rebuilds the grid later.
		MonoBehaviourSingleTon<RankingEventManager>.Instance.Send_GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ(i64EventTime);
	}

	/// <summary>
	/// Rebuilds the leaderboard from the manager's cached hall of fame for that time, ranking rows
	/// by list position: 3 entries become ranks 1, 2 and 3. The grid is cleared first, so a null
	/// list leaves it empty.
	/// </summary>
	public void RefreshHalloffameList(long i64EventTime)
	{
		ClearRankGrid();
		List<RANKING_EVENT_INFO> list = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetHalloffameList(i64EventTime);
		if (list == null)
			return;
		List<object> rankingData = new List<object>();
		for (int i = 0; i < list.Count; ++i)
		{
			CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo _tempData = new CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo();
			_tempData.BaseInfo = list[i];
			_tempData.i32Rank = (i + 1);
			rankingData.Add(_tempData);
		}

		m_Grid_Rank.InsertRange(m_Grid_Rank._dataManager._TotalDataCount, rankingData);

		m_ScrollView_Rank.contentPivot = UIWidget.Pivot.BottomLeft;
		m_ScrollView_Rank.ResetPosition();
	}

	private void OnClickTotalRank()
	{
		// Switches the view to the total ranking. With the time at 0, showing the ranking tab
		// again asks for the total ranking, and a click on any event button counts as a change.
		m_i64ViewEventTime = 0;
		MonoBehaviourSingleTon<RankingEventManager>.Instance.Send_GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ();
	}

	/// <summary>
	/// Same rebuild as RefreshHalloffameList, but from the manager's total ranking list.
	/// </summary>
	public void RefreshToTalRankList()
	{
		ClearRankGrid();
		List<RANKING_EVENT_INFO> list = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetTotalRankList();
		if (list == null)
			return;

		List<object> rankingData = new List<object>();
		for (int i = 0; i < list.Count; ++i)
		{
			CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo _tempData = new CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo();
			_tempData.BaseInfo = list[i];
			_tempData.i32Rank = (i + 1);
			rankingData.Add(_tempData);
		}

		m_Grid_Rank.InsertRange(m_Grid_Rank._dataManager._TotalDataCount, rankingData);

		m_ScrollView_Rank.contentPivot = UIWidget.Pivot.BottomLeft;
		m_ScrollView_Rank.ResetPosition();
	}

	private void OnClickDailyReward()
	{
		// Changes also arrive when a toggle turns off, so only the newly checked toggle loads
		// rewards.
		if (!UIToggle.current.value)
			return;

		SettingReward(MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyType());
		// The total ranking notice appears with the daily list only while no event is running.
		m_Trans_TotalRankingNotice.gameObject.SetActive(!MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
	}
	private void OnClickWeekReward()
	{
		if (!UIToggle.current.value)
			return;

		// The weekly list uses the total reward type and always shows the total ranking notice.
		SettingReward((int)RankingEventManager.eEventType.ET_TOTAL_REWARD);
		m_Trans_TotalRankingNotice.gameObject.SetActive(true);
	}

	/// <summary>
	/// Replaces the reward grid rows with the ranking reward rows for the type, in table order. It
	/// then sets the description and score text from the event info row of the same type. A null
	/// reward list returns early, which leaves the grid empty and both labels unchanged.
	/// </summary>
	private void SettingReward(int iType)
	{
		m_Grid_Reward.RemoveRange(0, m_Grid_Reward._dataManager._TotalDataCount);
		int _RewardType = iType;
		List<NrRankingEventReward_Ranking> list = NrTSingleton<TableRankingEventReward_Ranking>.Instance.Get(_RewardType);
		if (list == null) return;
		List<object> dataList = new List<object>();
		for (int i = 0; i < list.Count; ++i)
		{
			dataList.Add(list[i]);
		}

		m_Grid_Reward.InsertRange(m_Grid_Reward._dataManager._TotalDataCount, dataList);
		m_ScrollView_Reward.contentPivot = UIWidget.Pivot.BottomLeft;
		m_ScrollView_Reward.ResetPosition();

		// 이벤트 설명
		NrRankingEventInfo info = NrTSingleton<TableRankingEventInfo>.Instance.Get(iType);
		m_Label_EventInfo.text = NTextManager.Instance.GetText(info.EXPLAIN_LANG_TYPE, info.EXPLAIN_LANG_IDX);
		m_Label_HowtogetScore.text = NTextManager.Instance.GetText(info.SCORE_LANG_TYPE, info.SCORE_LANG_IDX);
	}
}
