/*
 * Builds and refreshes the scrolling list of event cards in the event menu dialog. SetData gathers
 * entries: the "vip" and "rankingevent" table rows under fixed negative indices, plus each timed
 * event held by EventInfoManager. It sorts them and calls UpdateCondition, which Update also calls
 * at most once per second while the dialog is visible. UpdateCondition walks the sorted list,
 * gives each shown entry the next card slot, and fills the VIP, ranking or general section of that
 * card. It then hides any unused slots. Cards are cloned from the prefab that SetControl loads, so
 * SetControl must run before the first card is built. Button clicks read the data stored on the
 * button to open a detail form.
 */
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 이벤트 메뉴
/// </summary>
public class EventDlg : UIForm
{
	/// <summary>
	/// Prefab base name: SetControl loads "Interface/EventContentsMenu2", and AddContents names the
	/// cards "EventContentsMenu01", "EventContentsMenu02" and so on, from slot index plus one.
	/// </summary>
	private const string UI_CONTENTS = "EventContentsMenu";

	/// <summary>
	/// Template loaded once in SetControl and cloned by AddContents for every new card slot.
	/// </summary>
	private UnityEngine.Object _prefab = null;

	private UIScrollView _scrollView = null;
	private UIGrid _grid = null;

	private UIButton _buttonClose = null;

	/// <summary>
	/// Cards keyed by slot position in display order (0, 1, 2, ...), not by event. The shown code
	/// only adds entries, so a slot is reused on each refresh and is shown or hidden rather than
	/// destroyed.
	/// </summary>
	private Dictionary<int, ContentsUI> _listContents = new Dictionary<int, ContentsUI>();

	private string _strProcessing = null;
	private string _strWait = null;

	/// <summary>
	/// One list entry. eventIdx is a negative eEvent_Type value for the VIP and ranking entries, or
	/// the EventIdx from EventInfoManager for timed events. sort and param set the order in
	/// SortByOrder.
	/// </summary>
	public class OrderInfo
	{
		public long		eventIdx = 0;
		public string	eventCode = string.Empty;
		public int		param = 0;
		public int		sort = 0;
	}

	/// <summary>
	/// Throttle timestamp for UpdateCondition. It starts at MinValue, so the first call always
	/// runs.
	/// </summary>
	private DateTime lastUpdated = DateTime.MinValue;
	private List<OrderInfo> _eventInfo = new List<OrderInfo>();

	/// <summary>
	/// Negative values mark the two fixed entries. UpdateCondition treats only eventIdx &gt; 0 as a
	/// timed event to look up in EventInfoManager.
	/// </summary>
	public enum eEvent_Type
	{
		VIP = -1,
		RANKING = -2,
		TIME = 0,
	}

	/// <summary>
	/// Compared with the table's Mode to choose which entry-route icon (castle or PvP) a card
	/// shows.
	/// </summary>
	public enum eMode
	{
		NONE = 0,
		SIEGE = 1,
		PVP = 2,
	}

	/// <summary>
	/// Control references found under the card's "VIP" child. They stay null if that child or any
	/// sub-child is missing.
	/// </summary>
	public class ContentsUIVip
	{
		public GameObject	_go									= null;

		public GameObject	_goIng								= null;

		public UISprite		_spriteCastle						= null;
		public UISprite		_spritePvP							= null;
		public UISprite		_spriteContents						= null;

		public UILabel		_labelContentsTitle					= null;
		public UILabel		_labelContentsTitleShadow			= null;
		public UILabel		_labelContentsInfo					= null;

		public UILabel		_labelVip							= null;
		public UISlider		_sliderVipExp						= null;

		public UIButtonEx	_buttonInfo							= null;
	}

	/// <summary>
	/// Control references found under the card's "WeeklyRanking" child, including the title
	/// transforms that are hidden while the ranking event is not running.
	/// </summary>
	public class ContentsUIRanking
	{
		public GameObject	_go									= null;

		public GameObject	_goIng								= null;

		public UISprite		_spriteCastle						= null;
		public UISprite		_spritePvP							= null;
		public UISprite		_spriteContents						= null;

		public UILabel		_labelContentsTitle					= null;
		public UILabel		_labelContentsTitleShadow			= null;
		public UILabel		_labelContentsSubTitle				= null;
		public UILabel		_labelContentsSubTitleShadow		= null;
		public UILabel		_labelContentsInfo					= null;

		public UILabel		_labelMyScroe						= null;
		public UILabel		_labelDayRanking					= null;
		public UILabel		_labelTotalRanking					= null;
        public Transform    _TransMyScroe_Title                 = null;
        public Transform    _TransDayRanking_Title              = null;
        public Transform    _TransTotalRanking_Title            = null;
        public Transform    _TransWaitNotice                    = null;

        public UILabel		_labelTimeNum						= null;
		public UIButtonEx	_buttonInfo							= null;
	}

	/// <summary>
	/// Control references found under the card's "General" child, used for timed events.
	/// </summary>
	public class ContentsUIGeneral
	{
		public GameObject	_go									= null;

		public GameObject	_goIng								= null;

		public UISprite		_spriteCastle						= null;
		public UISprite		_spritePvP							= null;
		public UISprite		_spriteContents						= null;

		public UILabel		_labelContentsTitle					= null;
		public UILabel		_labelContentsTitleShadow			= null;
		public UILabel		_labelContentsInfo					= null;

		public UILabel		_labelTimeNum						= null;
		public UIButtonEx	_buttonInfo							= null;
	}

	/// <summary>
	/// One card. It holds binders for all three sections, because a slot can show a different kind
	/// of event on each refresh; UpdateCondition activates only one section root.
	/// </summary>
	public class ContentsUI
	{
		public GameObject			_go							= null;
		public ContentsUIVip		_vip						= null;
		public ContentsUIRanking	_ranking					= null;
		public ContentsUIGeneral	_general					= null;
	}


	/////////////////////////////////////////////////////////////
	// UIForm

	public override void BindUIControls()
	{
		// The grid sits under the scroll view and becomes the parent of every card clone.
		BindControl(UIObject.transform, ref _scrollView, "DragPanel");
		BindControl(_scrollView.transform, ref _grid, "MenuGrid");

		{
			// Hide everything already placed under the grid, so that only cards activated by
			// UpdateCondition are visible.
			int childCount = _grid.transform.childCount;
			for( int i = 0; i < childCount; ++i )
			{
				Transform trans = _grid.transform.GetChild( i );
				if( null == trans ) continue;

				trans.gameObject.SetActive( false );
			}
		}

		// The close button is looked up only under the direct child "Win"; if that child is
		// absent, _buttonClose stays unbound.
		Transform frame = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		if (null != frame)
		{
			BindControl(frame, ref _buttonClose, "Button_Close");
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonClose, new EventDelegate.Callback(this.OnClickClose));
	}

	public override void Open()
	{
		base.Open();

		// Rebuilds the sorted entry list. Because UpdateCondition is throttled, the refresh inside
		// SetData does nothing if a refresh ran less than a second ago, and the next Update tick
		// then applies it.
		SetData();

        // Asks the server for ranking data. The ranking card re-reads RankingEventManager on each
        // later refresh, so the reply shows up within about a second.
        MonoBehaviourSingleTon<RankingEventManager>.Instance.Send_GS_RANKING_EVENT_RANKNG_GET_REQ();
	}

	public override void SetControl()
	{
		// Example: UI_CONTENTS gives "Interface/EventContentsMenu2".
		string filepath 	= string.Format("Interface/{0}2", UI_CONTENTS);
		_prefab 			= Load_Non_Instantiate( filepath, "UI Root (2D)", TsLoadRequest.LoadType.None );

		// Two interface strings looked up by text id and kept for the dialog.
		_strProcessing = NTextManager.Instance.GetText("Interface", 0x075A);
		_strWait = NTextManager.Instance.GetText("Interface", 0x075B);
	}

	public override void Update()
	{
		// No refresh while hidden; the throttle inside UpdateCondition limits the rate while
		// visible.
		if (false == Visible) { return; }

		UpdateCondition();
	}


	/////////////////////////////////////////////////////////////
	// event | delegate | override&abstract

	private void OnClickClose()
	{
		Close();
	}


	/////////////////////////////////////////////////////////////
	// Contents UI

	private ContentsUI GetContents(int index)
	{
		// Creates the card for a slot the first time it is needed. UpdateCondition asks for slots
		// in increasing order from 0, so keys stay contiguous.
		if (false == _listContents.ContainsKey(index)) { AddContents(index); }

		return _listContents[index];
	}

	private void AddContents(int index)
	{
		// Duplicate guard: an existing slot is never re-instantiated.
		if (true == _listContents.ContainsKey(index)) { return; }

		GameObject instantiate = UnityEngine.Object.Instantiate(_prefab) as GameObject;
		if (null == instantiate) { return; }

		// Parenting to the grid lets _grid.Reposition lay the card out; the scale is set to the
		// grid's own local scale.
		instantiate.transform.parent = _grid.transform;
		instantiate.transform.localScale = _grid.transform.localScale;
		// D2 pads to two digits: index 0 gives "EventContentsMenu01", index 99 gives
		// "EventContentsMenu100".
		instantiate.name = string.Format("{0}{1:D2}", UI_CONTENTS, index + 1);
		instantiate.SetActive(true);

		// All three binders are created even when a section child is missing, so UpdateCondition
		// can reach _vip, _ranking and _general; only their inner fields may stay null.
		ContentsUI contents = new ContentsUI();
		contents._vip		= new ContentsUIVip();
		contents._ranking	= new ContentsUIRanking();
		contents._general	= new ContentsUIGeneral();

		contents._go = instantiate;

		// VIP
		Transform vip = NkUtil.GetChildNoRecursive(instantiate.transform, "VIP");
		if (null != vip)
		{
			contents._vip._go = vip.gameObject;

			Transform ing = NkUtil.GetChildNoRecursive(vip, "ing");
			if (null != ing) { contents._vip._goIng = ing.gameObject; }

			Transform category = NkUtil.GetChildNoRecursive(vip, "Category");
			if (null != category)
			{
				BindControl(category, ref contents._vip._spriteCastle, "Sprite_Castle");
				BindControl(category, ref contents._vip._spritePvP, "Sprite_PVP");
			}

			Transform contentsFrame = NkUtil.GetChildNoRecursive(vip, "Sprite_ContentsFrame");
			if (null != contentsFrame)
			{
				BindControl(contentsFrame, ref contents._vip._spriteContents, "Sprite_Contents");
			}

			BindControl(vip, ref contents._vip._labelContentsTitle, "Label_ContentsTitle");
			BindControl(vip, ref contents._vip._labelContentsTitleShadow, "Label_ContentsTitle2");
			BindControl(vip, ref contents._vip._labelContentsInfo, "Label_ContentsInfo");

			Transform viPexp = NkUtil.GetChildNoRecursive(vip, "VIPexp");
			if (null != viPexp)
			{
				BindControl(viPexp, ref contents._vip._labelVip, "Label_VIPText");
				BindControl(viPexp, ref contents._vip._sliderVipExp, "VipXpBar");
			}

			BindControl(vip, ref contents._vip._buttonInfo, "Button_Join");
			// The button's data is set later by UpdateCondition on each refresh, not here.
			BindEvent(contents._vip._buttonInfo, new EventDelegate.Callback(this.OnClickVipEventInfo));
		}

		// Ranking
		Transform ranking = NkUtil.GetChildNoRecursive(instantiate.transform, "WeeklyRanking");
		if (null != ranking)
		{
			contents._ranking._go = ranking.gameObject;

			Transform ing = NkUtil.GetChildNoRecursive(ranking, "ing");
			if (null != ing) { contents._ranking._goIng = ing.gameObject; }

			Transform category = NkUtil.GetChildNoRecursive(ranking, "Category");
			if (null != category)
			{
				BindControl(category, ref contents._ranking._spriteCastle, "Sprite_Castle");
				BindControl(category, ref contents._ranking._spritePvP, "Sprite_PVP");
			}

			Transform contentsFrame = NkUtil.GetChildNoRecursive(ranking, "Sprite_ContentsFrame");
			if (null != contentsFrame)
			{
				BindControl(contentsFrame, ref contents._ranking._spriteContents, "Sprite_Contents");
			}

			BindControl(ranking, ref contents._ranking._labelContentsTitle, "Label_ContentsTitle");
			BindControl(ranking, ref contents._ranking._labelContentsTitleShadow, "Label_ContentsTitle2");
			BindControl(ranking, ref contents._ranking._labelContentsSubTitle, "Label_ContentsSubTitle");
			BindControl(ranking, ref contents._ranking._labelContentsSubTitleShadow, "Label_ContentsSubTitle");
			BindControl(ranking, ref contents._ranking._labelContentsInfo, "Label_ContentsInfo");

			Transform rankingInfo = NkUtil.GetChildNoRecursive(ranking, "RankingInfo");
			if (null != rankingInfo)
			{
				BindControl(rankingInfo, ref contents._ranking._labelMyScroe, "Label_MyScoreNum");
				BindControl(rankingInfo, ref contents._ranking._labelDayRanking, "Label_DayRankingNum");
				BindControl(rankingInfo, ref contents._ranking._labelTotalRanking, "Label_TotalRankingNum");

                // These title transforms are bound so UpdateConditionRankingEvent can switch them
                // with the running state, opposite to WaitNotice.
                BindControl(rankingInfo, ref contents._ranking._TransMyScroe_Title, "Label_MyScore");
                BindControl(rankingInfo, ref contents._ranking._TransDayRanking_Title, "Label_DayRanking");
                BindControl(rankingInfo, ref contents._ranking._TransTotalRanking_Title, "Label_TotalRanking");
                BindControl(rankingInfo, ref contents._ranking._TransWaitNotice, "WaitNotice");
            }

            Transform time = NkUtil.GetChildNoRecursive(ranking, "Time");
			if (null != time)
			{
				BindControl(time, ref contents._ranking._labelTimeNum, "Label_TimeNum");
			}

			BindControl(ranking, ref contents._ranking._buttonInfo, "Button_Join");
			// Clicks go to OnClickRankingEventInfo, which opens the ranking detail form.
			BindEvent(contents._ranking._buttonInfo, new EventDelegate.Callback(this.OnClickRankingEventInfo));
		}

		// General
		Transform general = NkUtil.GetChildNoRecursive(instantiate.transform, "General");
		if (null != general)
		{
			contents._general._go = general.gameObject;

			Transform ing = NkUtil.GetChildNoRecursive(general, "ing");
			if (null != ing) { contents._general._goIng = ing.gameObject; }

			Transform category = NkUtil.GetChildNoRecursive(general, "Category");
			if (null != category)
			{
				BindControl(category, ref contents._general._spriteCastle, "Sprite_Castle");
				BindControl(category, ref contents._general._spritePvP, "Sprite_PVP");
			}

			Transform contentsFrame = NkUtil.GetChildNoRecursive(general, "Sprite_ContentsFrame");
			if (null != contentsFrame)
			{
				BindControl(contentsFrame, ref contents._general._spriteContents, "Sprite_Contents");
			}

			BindControl(general, ref contents._general._labelContentsTitle, "Label_ContentsTitle");
			BindControl(general, ref contents._general._labelContentsTitleShadow, "Label_ContentsTitle2");
			BindControl(general, ref contents._general._labelContentsInfo, "Label_ContentsInfo");

			Transform time = NkUtil.GetChildNoRecursive(general, "Time");
			if (null != time)
			{
				BindControl(time, ref contents._general._labelTimeNum, "Label_TimeNum");
			}

			BindControl(general, ref contents._general._buttonInfo, "Button_Join");
			// Clicks go to OnClickTimeEventInfo, which reads the event index stored in the
			// button's data.
			BindEvent(contents._general._buttonInfo, new EventDelegate.Callback(this.OnClickTimeEventInfo));
		}

		// The card is registered only after all its controls are bound, under its slot index.
		_listContents.Add(index, contents);
	}



	/////////////////////////////////////////////////////////////

	private int SortByOrder(OrderInfo info1, OrderInfo info2)
	{
		// Ascending by sort, then by param. Example: (sort 1, param 5) comes before (sort 1, param
		// 7), which comes before (sort 2, param 0). List.Sort is not stable, so entries equal in
		// both fields may swap.
		if(info1.sort < info2.sort) return -1;

		if(info1.sort == info2.sort)
		{
			if(info1.param < info2.param) return -1;
			if(info1.param > info2.param) return 1;

			return 0;
		}
		return 1;
	}


	public void SetData()
	{
		long dueDayWeek = PublicMethod.GetDueDay((long)0);

		// Cleared so that reopening the dialog does not duplicate entries.
		_eventInfo.Clear();


		// VIP
		NrEventInfo vipInfo = NrTSingleton<TableEventInfo>.Instance.Get("vip");
		// The VIP entry is added whenever the "vip" table row exists; whether it is shown is
		// decided later by IsShow.
		if(null != vipInfo)
		{
			OrderInfo order		= new OrderInfo();
			order.eventIdx		= (int)eEvent_Type.VIP;
			order.eventCode		= vipInfo.EventCode;
			order.param			= vipInfo.Param;
			order.sort			= vipInfo.Sort;
			_eventInfo.Add(order);
		}

		// Ranking
		NrEventInfo rankingInfo = NrTSingleton<TableEventInfo>.Instance.Get("rankingevent");
		NrContentlimit contentLimitInfo = NrTSingleton<TableContentlimit>.Instance.Get("rankingevent");
		// The ranking entry needs both its event-table row and a content-limit row whose PARAM_1
		// is exactly 1.
		if(null != rankingInfo && null != contentLimitInfo && contentLimitInfo.PARAM_1 == 1)
		{
			OrderInfo order		= new OrderInfo();
			order.eventIdx		= (int)eEvent_Type.RANKING;
			order.eventCode		= rankingInfo.EventCode;
			order.param			= rankingInfo.Param;
			order.sort			= rankingInfo.Sort;
			_eventInfo.Add(order);
		}

		// TimeEvent
        Dictionary<long, EVENT_INFO>.ValueCollection eventInfoList = NrTSingleton<EventInfoManager>.Instance.GetList();
		// Each timed event is matched to its table row by the code string converted with
		// TKString.NEWString; events without a row are left out.
		foreach(EVENT_INFO eventInfo in eventInfoList)
		{
			if(null == eventInfo) continue;

			string code = TKString.NEWString(eventInfo.EventCode);
			NrEventInfo info = NrTSingleton<TableEventInfo>.Instance.Get(code);
			if(null == code || null == info) continue;

			OrderInfo order		= new OrderInfo();
			order.eventIdx		= eventInfo.EventIdx;
			order.eventCode		= code;
			order.param			= info.Param;
			order.sort			= info.Sort;

			_eventInfo.Add(order);
		}

		_eventInfo.Sort(SortByOrder);

		// Refresh the cards at once, subject to the one-second throttle.
		UpdateCondition();
	}

	/// <summary>
	/// Fills the general section's image and texts from the table row, then shows the "ing" marker
	/// only while EventInfoManager reports the event in its time window.
	/// </summary>
	private void UpdateConditionTimeEvent(ContentsUI uiInfo, EVENT_INFO eventInfo)
	{
		bool on = true;

		if(null == uiInfo || null == eventInfo) return;

		string code = TKString.NEWString(eventInfo.EventCode);
		NrEventInfo eventDB = NrTSingleton<TableEventInfo>.Instance.Get(code);
		if(null != eventDB)
		{
			uiInfo._general._spriteContents.spriteName	= eventDB.EventImage;
			string title								= NTextManager.Instance.GetText(eventDB.TitleLangType, eventDB.TitleLangIdx, string.Empty);
			string detail								= NTextManager.Instance.GetText(eventDB.ExplainLangType, eventDB.ExplainLangIdx, string.Empty);
			uiInfo._general._labelContentsTitle.text	= title;
			uiInfo._general._labelContentsTitleShadow.text = title;
			uiInfo._general._labelContentsInfo.text		= detail;
		}

		bool active = NrTSingleton<EventInfoManager>.Instance.IsEventTime(eventInfo);

		uiInfo._general._goIng.SetActive(on == active);
	}



	private void UpdateCondition()
	{
		DateTime now = DateTime.Now;
		// Ticks are 100 ns units, so dividing by 10000 gives milliseconds. Example: last refresh
		// at 12:00:00.400 and now 12:00:01.300 is 900 ms, below 1000, so it returns.
		long ticks_now = now.Ticks / 10000L;
		long ticks_last = lastUpdated.Ticks / 10000L;

		if (ticks_now < ticks_last + 1000L) return;
			
		lastUpdated = now;

		// Value compared with each timed event's EndTime to decide whether the event is still
		// shown.
		long dueDayWeek = PublicMethod.GetDueDay((long)0);

		// 오픈될 것만 오픈
		int index = 0;
		foreach(OrderInfo info in _eventInfo)
		{
			EVENT_INFO eventInfo = null;
			// Only positive indices are timed events; if the manager no longer holds one, it is
			// skipped without using a slot.
			if(0 < info.eventIdx)
			{
				eventInfo = NrTSingleton<EventInfoManager>.Instance.Get(info.eventIdx);
				if(null == eventInfo) continue;
			}

			NrEventInfo eventDB = NrTSingleton<TableEventInfo>.Instance.Get(info.eventCode);
			if(null == eventDB) continue;

			// Fixed entries follow the table's IsShow = 1. Timed entries ignore IsShow and are
			// shown while dueDayWeek <= EndTime.
			bool active = (1 == eventDB.IsShow) ? true : false;
			if(null != eventInfo)
			{
				active = dueDayWeek <= eventInfo.EndTime ? true : false;
			}
			if(false == active) continue;


			ContentsUI uiInfo = GetContents(index);
			if(null == uiInfo) continue;

			uiInfo._go.SetActive(true);

			// 컨텐츠에 진입 가능한 경로 표시
			if((int)eMode.SIEGE == eventDB.Mode)
			{
				uiInfo._general._spriteCastle.gameObject.SetActive(true);
				uiInfo._general._spritePvP.gameObject.SetActive(false);
			}
			if((int)eMode.PVP == eventDB.Mode)
			{
				uiInfo._general._spriteCastle.gameObject.SetActive(false);
				uiInfo._general._spritePvP.gameObject.SetActive(true);
			}
			if((int)eMode.NONE == eventDB.Mode)
			{
				uiInfo._vip._spriteCastle.gameObject.SetActive(false);
				uiInfo._vip._spritePvP.gameObject.SetActive(false);

				uiInfo._ranking._spriteCastle.gameObject.SetActive(false);
				uiInfo._ranking._spritePvP.gameObject.SetActive(false);

				uiInfo._general._spriteCastle.gameObject.SetActive(false);
				uiInfo._general._spritePvP.gameObject.SetActive(false);
			}


			// Timed event: only the general section is shown.
			if(null != eventInfo)
			{
				uiInfo._vip._go.SetActive(false);
				uiInfo._ranking._go.SetActive(false);
				uiInfo._general._go.SetActive(true);

				// time
				DateTime startTime	= PublicMethod.GetDueDate(eventInfo.StartTime);
				DateTime endTime	= PublicMethod.GetDueDate(eventInfo.EndTime);
				
				// Example: start 9:05 and end 21:30 gives "09:05 ~ 21:30".
				string time			= string.Format("{0:D2}:{1:D2} ~ {2:D2}:{3:D2}", startTime.Hour, startTime.Minute, endTime.Hour, endTime.Minute);

				uiInfo._general._labelTimeNum.text	= time;
				// OnClickTimeEventInfo reads this value back by unboxing it as long.
				uiInfo._general._buttonInfo.data	= eventInfo.EventIdx;

				UpdateConditionTimeEvent(uiInfo, eventInfo);
			}

			if(info.eventIdx == (int)eEvent_Type.VIP)
			{
                uiInfo._vip._go.SetActive(true);
                uiInfo._ranking._go.SetActive(false);
                uiInfo._general._go.SetActive(false);

                // info.eventIdx is a long, so the button holds -1 boxed as a long.
                uiInfo._vip._buttonInfo.data		= info.eventIdx;

				UpdateConditionVipEvent(uiInfo);
			}

			if(info.eventIdx == (int)eEvent_Type.RANKING)
			{
                uiInfo._vip._go.SetActive(false);
                uiInfo._ranking._go.SetActive(true);
                uiInfo._general._go.SetActive(false);

                uiInfo._ranking._buttonInfo.data	= info.eventIdx;

				UpdateConditionRankingEvent(uiInfo);
			}

			// Advanced only after a card has been filled.
			++index;
		}

		// 오픈 리스트에 아닌것은 모두 끄기
		for(int closeIndex = index; closeIndex < _listContents.Count; ++closeIndex)
		{
			ContentsUI uiInfo = GetContents(closeIndex);
			if(null == uiInfo) continue;

			uiInfo._go.SetActive(false);
		}


		// Re-lay the grid after cards were shown or hidden, so visible cards close up without
		// gaps.
		_grid.Reposition();
	}



	#region ____TIME·TIME·TIME·TIME·TIME·TIME·TIME______

	private void OnClickTimeEventInfo()
	{
		// data stays null until UpdateCondition has set it on this button.
		if(null == UIButtonEx.current.data) return;

		long index = (long)UIButtonEx.current.data;
		// Only positive indices open the detail form, which receives the event index through
		// SetData.
		if(0 < index)
		{
			EventDetailDlg form = UIFormManager.Instance.OpenUIForm<EventDetailDlg>("Events_Detail", TsLoadRequest.LoadType.None, "UI Root (2D)");
			if(null != form)
			{
				form.SetData(index);
			}
		}
	}

	#endregion //_____TIME·TIME·TIME·TIME·TIME·TIME·TIME____



	#region ____VIP·VIP·VIP·VIP·VIP·VIP______

	private void UpdateConditionVipEvent(ContentsUI uiInfo)
	{
		if(null == uiInfo) return;

		NrEventInfo eventDB = NrTSingleton<TableEventInfo>.Instance.Get("vip");
		if(null != eventDB)
		{
			uiInfo._vip._spriteContents.spriteName				= eventDB.EventImage;
			string title										= NTextManager.Instance.GetText(eventDB.TitleLangType, eventDB.TitleLangIdx, string.Empty);
			string detail										= NTextManager.Instance.GetText(eventDB.ExplainLangType, eventDB.ExplainLangIdx, string.Empty);
			uiInfo._vip._labelContentsTitle.text				= title;
			uiInfo._vip._labelContentsTitleShadow.text = title;
			uiInfo._vip._labelContentsInfo.text					= detail;
		}


		// VIP
		int vipLevel = NrTSingleton<CUser>.Instance.GetVipLevel();

		int cur_exp = NrTSingleton<CUser>.Instance.VipExp;
		// Negative experience is treated as 0.
		if(0 >= cur_exp) cur_exp = 0;

		int next_exp = 0;
		// Experience needed for the next level. If there is no row for the next level, next_exp
		// stays 0 and the bar is drawn full.
		NrVipInfo vipInfo = NrTSingleton<TableVipInfo>.Instance.GetInfoByLevel(vipLevel + 1);
		if(null != vipInfo) next_exp = vipInfo.NEED_EXP;

		uiInfo._vip._labelVip.text			= string.Format("VIP Lv.{0:N0}", vipLevel);
		// Example: cur_exp 300 and next_exp 1000 gives 0.3.
		uiInfo._vip._sliderVipExp.value		= 0 == next_exp ? 1 : (float)cur_exp / (float)next_exp;

		// The "ing" marker shows only from VIP level 1 up.
		uiInfo._vip._goIng.SetActive(0 < vipLevel);
	}

	private void OnClickVipEventInfo()
	{
		if(null == UIButtonEx.current.data) return;
	}

	#endregion //_____VIP·VIP·VIP·VIP·VIP·VIP·VIP____



	#region ____RANKING·RANKING·RANKING·RANKING·RANKING·RANKING____
    /// <summary>
    /// Needs both the "rankingevent" row and the ranking row for the manager's current daily type;
    /// if either is missing, the card keeps its previous contents.
    /// </summary>
    private void UpdateConditionRankingEvent(ContentsUI uiInfo)
    {
        if (null == uiInfo)
            return;

        NrEventInfo eventDB = NrTSingleton<TableEventInfo>.Instance.Get("rankingevent");
        NrRankingEventInfo dailyRank = NrTSingleton<TableRankingEventInfo>.Instance.Get(MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyType());
        if (null != eventDB && null != dailyRank)
        {
            uiInfo._ranking._spriteContents.spriteName = dailyRank.IMG_NAME;
            string title = NTextManager.Instance.GetText(eventDB.TitleLangType, eventDB.TitleLangIdx,string.Empty);
            string subTitle = NTextManager.Instance.GetText(dailyRank.TITLE_LANG_TYPE, dailyRank.TITLE_LANG_IDX);
            string detail = NTextManager.Instance.GetText(dailyRank.EXPLAIN_LANG_TYPE, dailyRank.EXPLAIN_LANG_IDX);
            uiInfo._ranking._labelContentsTitle.text = title;
            uiInfo._ranking._labelContentsTitleShadow.text = title;
            uiInfo._ranking._labelContentsSubTitle.text = string.Format("- {0}", subTitle);
            uiInfo._ranking._labelContentsSubTitleShadow.text = string.Format("- {0}", subTitle);
            uiInfo._ranking._labelContentsInfo.text = detail;

            // "n0" adds group separators: 12345 becomes "12,345".
            uiInfo._ranking._labelMyScroe.text = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyScore().ToString("n0");
            uiInfo._ranking._labelDayRanking.text = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyRanking().ToString("n0");
            uiInfo._ranking._labelTotalRanking.text = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetWeekRanking().ToString("n0");

            // While the event runs, the score and rank labels and titles are shown; otherwise only
            // WaitNotice is shown.
            uiInfo._ranking._goIng.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._labelMyScroe.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._labelDayRanking.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._labelTotalRanking.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._TransMyScroe_Title.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._TransDayRanking_Title.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._TransTotalRanking_Title.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
            uiInfo._ranking._TransWaitNotice.gameObject.SetActive(!MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());

            RANKING_EVENT_DATA_INFO info = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyDataInfo();
            if(info != null)
            {
                DateTime startTime = PublicMethod.GetDueDate(info.i64StartTime);
                DateTime endTime = PublicMethod.GetDueDate(info.i64EndTime);
                int startDay = 0;
                int endDay = 0;

                // A day value of 0 is mapped to 7, so the weekday text id is the base id plus 1 to
                // 7.
                if(info.i32StartDay == 0)
                {
                    startDay = 7;
                }
                else
                {
                    startDay = info.i32StartDay;
                }
                if(info.i32EndDay == 0)
                {
                    endDay = 7;
                }
                else
                {
                    endDay = info.i32EndDay;
                }

                string startWeek = NTextManager.Instance.GetText("Interface", 0x0779 + startDay);
                string endWeek = NTextManager.Instance.GetText("Interface", 0x0779 + endDay);

                if(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng() == true)
                {
                    // Hours are not padded but minutes are: a 9:05 start prints as "9:05".
                    uiInfo._ranking._labelTimeNum.text = string.Format( "({0}) {1}:{2:D2} ~ ({3}) {4}:{5:D2}", startWeek, startTime.Hour, startTime.Minute, endWeek, endTime.Hour, endTime.Minute );
                }
            }

            // When the event is not running, the time label shows the manager's remaining-time
            // text instead of the day range.
            if(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng() == false)
            {
                uiInfo._ranking._labelTimeNum.text = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetRemainTime();
            }
        }
    }

    private void OnClickRankingEventInfo()
    {
        if (null == UIButtonEx.current.data)
            return;

        // The data is only checked for null; the ranking detail form opens without it.
        RankingEventDetailDlg form = UIFormManager.Instance.OpenUIForm<RankingEventDetailDlg>(RankingEventDetailDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
    }
    #endregion //_____RANKING·RANKING·RANKING·RANKING·RANKING·RANKING____
}
