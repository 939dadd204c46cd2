/*
 * Builds and drives a three-tab PvP achievement dialog: a contents tab of per-kind step
 * achievements, a custom tab of usemap reward tiers and a normal-battle tab of map rewards.
 * BindUIControls binds the shared controls first and then builds each tab's row list, cloning a
 * template row for the custom and normal grids, and BindUIEvents then wires the tab checkboxes.
 * Open sorts the contents kinds into buckets, selects the custom tab and sets every tab's reward
 * badge. Active_Category shows one panel, refills all three tabs and writes the selected tab's
 * completion rate. Per-tab counters shared by these methods feed the rate label and the badges,
 * and the OnComplete reward callbacks adjust them after a claim.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Teldetec.Framework.Stage;

public class PvPAchievementDlg : UIForm
	{
		/// <summary>
		/// Dialog name under which SetControl_Common unloads and loads the contents grid prefab.
		/// </summary>
		private const string UI_NAME = "PVP_Achievement";
		
		/// <summary>
		/// Filled by SetControl_Common with exactly three keys, E_CONTENTS, E_CUSTOM and E_NORMAL.
		/// E_NONE and E_MAX are never added, so indexing with them throws KeyNotFoundException.
		/// </summary>
		private Dictionary<E_SelectType, UICategoryInfo> dic_MapCategory = new Dictionary<E_SelectType, UICategoryInfo>();
		#region 컨텐츠 업적 변수들 
			/// <summary>
			/// Snapshot of one contents achievement kind, taken by SetData when it sorts. rate,
			/// isComingSoon and isAllComplete choose the bucket, and order or rate sets the
			/// position inside it.
			/// </summary>
			public class OrderInfo
			{
				public int kind;
				public bool isComingSoon;
				public float rate;
				public int order;
				public bool isAllComplete;
			}

			/// <summary>
			/// Controls of one pre-placed ContentNN row. _goEffectPrefab starts null, is created by
			/// ShowStarEffect on first use and is reused afterwards.
			/// </summary>
			public class ContentItem
			{
				public GameObject _go = null;
				public UILabel _labelTitle = null;
				public UILabel _labelStatus = null;
				public UILabel _labelMount = null;
				public UISlider _sliderProgressBar = null;
				public UISprite _sprCash = null;
				public UILabel _labelRewardCash = null;
				public GameObject _goApproach = null;
				public UILabel _labelMax = null;
				public UIButtonEx _btnRewardGet = null;
				public List<UISprite> _sprSpriteList = new List<UISprite>();
				public GameObject _goEffectPrefab = null;
			}
			
			/// <summary>
			/// The four buckets are rebuilt only when SetData runs with isSort true. Calls with
			/// isSort false refill rows from the last sorted order.
			/// </summary>
			private List<OrderInfo> comingsoonList = new List<OrderInfo>();
			private List<OrderInfo> notyetList = new List<OrderInfo>();
			private List<OrderInfo> completedList = new List<OrderInfo>();
			private List<OrderInfo> allCompletedList = new List<OrderInfo>();
			
			/// <summary>
			/// One entry per ContentNN row found under the grid. An entry's index is its display
			/// slot, not an achievement kind.
			/// </summary>
			private List<ContentItem> _contentItemList = new List<ContentItem>();
			private UILabel _labelCompleteRate = null;
			private UIScrollView _scrollView = null;
			private UIGrid _grid = null;
			
			/// <summary>
			/// Stays false until the first SetData finishes and is never cleared, so the first
			/// sorted fill does not reset the scroll view but later sorted fills do.
			/// </summary>
			private bool _isOpened = false;
			
			/// <summary>
			/// Max is steps per kind times kind count, Curr is the sum of current steps, and
			/// CompleteCnt counts rows that went to completedList in the last refresh, lowered by
			/// one for each claimed reward.
			/// </summary>
			private int Max_Contents_AchieveCount = 0;
			private int Curr_Contents_AchieveCount = 0;
			private int Curr_Contents_AchieveCompleteCnt = 0;
		#endregion //end

		#region 기갑전 업적 변수들
			UIScrollView ScrollView_CustomAchieve = null;
			UIGrid Grid_CustomAchieve = null;
			/// <summary>
			/// Row controls built once in SetControl_Custom, one per usemap reward tier.
			/// </summary>
			List<CommonAchieve_UI> m_listCustomAchieve_UI = new List<CommonAchieve_UI>();
			/// <summary>
			/// Rebuilt and re-sorted on every Get_List_CustomAchieve_Info call. Row i in
			/// m_listCustomAchieve_UI shows entry i.
			/// </summary>
			List<CommonAchieve_Info> m_listCustomAchieve_Info = new List<CommonAchieve_Info>();
			
			/// <summary>
			/// Max_Usemap_AchieveCount is the usemap table row count times 3. Curr counts tiers
			/// whose reward was already received, and CompleteCnt counts tiers whose reward can be
			/// claimed now.
			/// </summary>
			int Max_Usemap_AchieveCount = 0;
			int Curr_Usemap_AchieveCount = 0;
			int Curr_Usemap_AchieveCompleteCnt = 0;
			/// <summary>
			/// One-shot latch used by Get_IsAlreadyClick and Set_Click_Check.
			/// </summary>
			bool ClickCheck = false;
		#endregion

		#region 일반전 업적 변수들
			UIScrollView ScrollView_NormalAchieve = null;
			UIGrid Grid_NormalAchieve = null;
			List<CommonAchieve_UI> m_listNormalAchieve_UI = new List<CommonAchieve_UI>();
			/// <summary>
			/// Rebuilt on every Get_List_NormalAchieve_Info call and matched to
			/// m_listNormalAchieve_UI by index.
			/// </summary>
			List<CommonAchieve_Info> m_listNormalAchieve_Info = new List<CommonAchieve_Info>();

			/// <summary>
			/// Max comes from the battle reward table count for ContentsMode.Battle_Map. Curr and
			/// CompleteCnt follow the same rules as the usemap counters.
			/// </summary>
			int Max_Map_AchieveCount = 0;
			int Curr_Map_AchieveCount = 0;
			int Curr_Map_AchieveCompleteCnt = 0;
		#endregion

		/// <summary>
		/// Per-tab controls. Btn_Category and Toggle_Category are bound from the same checkbox
		/// object, Trans_Root is the panel Active_Category shows or hides, and Trans_UpdateAchieve
		/// with Label_UpdateAchieve form the claimable-count badge.
		/// </summary>
		private class UICategoryInfo
		{
			public UIToggle Toggle_Category = null;
			public UIButtonEx Btn_Category = null;
			public UILabel Label_Title	= null;

			public Transform Trans_Root = null;

			public Transform Trans_UpdateAchieve = null;
			public UILabel Label_UpdateAchieve = null;
		}



		/// <summary>
		/// Controls of one custom or normal row. Only one star sprite is kept, and GameObj_Effect
		/// is created lazily by the CommonAchieve_UI overload of ShowStarEffect.
		/// </summary>
		private class CommonAchieve_UI
		{
			public GameObject GameObj_Root = null;
			
			public UILabel Label_Title = null;
			public UILabel Label_Status = null;
			public UILabel Label_Mount = null;
			
			public UISprite Sprite_Star = null;
			public UISlider Slider_Achieve = null;
			public UISprite Sprite_Cash = null;
			public UISprite Sprite_Exploit = null;
			public UILabel Label_Reward = null;
			public GameObject GameObj_Approch = null;

			public UILabel Label_Max = null;
			public Transform Trans_Max = null;
			public UIButtonEx Btn_Reward = null;

			public GameObject GameObj_Effect = null;
		}

		/// <summary>
		/// SortByType orders by this value descending, so rows appear as E_CAN_RECIEVE_ACHIEVEMENT
		/// (4), E_SOON_ACHIEVEMENT (3), E_NOT_COMPLETE (2) and then E_COMPLETE (1).
		/// </summary>
		public enum E_SORT_TYPE
		{
			E_NONE,
			E_COMPLETE,
			E_NOT_COMPLETE,
			E_SOON_ACHIEVEMENT,
			E_CAN_RECIEVE_ACHIEVEMENT
		}

		/// <summary>
		/// Values are also used as ints. Active_Category walks 1 to E_MAX - 1, which covers the
		/// three keys of dic_MapCategory.
		/// </summary>
		public enum E_SelectType
		{
			E_NONE,
			E_CUSTOM,
			E_NORMAL,
			E_CONTENTS,
			E_MAX,
		}

		/// <summary>
		/// Data of one custom or normal row. It is stored in the row's reward button data, read
		/// back on click and copied into the reward request packet. DataIndex keeps build order as
		/// a sort tie-breaker, and UIIndex is the row slot assigned at display time.
		/// </summary>
		public class CommonAchieve_Info
		{
			public int BattleType = 0;
			public int SortType = 0;

			public int DataIndex = 0;
			public int UIIndex = 0;
			public int MapKind = 0;
			public int RewardIndex = 0;
			public int RewardValueType = 0;
			public int CurrValue = 0;

			public bool IsAchievement = false;
			public bool IsCompleteReward = false;
			public bool IsCanReward = false;
		}

		#region 기본 업적
		public PvPAchievementDlg()
		{

		}
		
		/// <summary>
		/// Order matters: SetControl_Common binds _grid, the custom and normal grids and
		/// dic_MapCategory, which the other three setup methods and BindUIEvents use.
		/// </summary>
		public override void BindUIControls()
		{
			SetControl_Common();
			SetControl_Contents();
			SetControl_Custom();
			SetControl_Normal();
		}
		
		/// <summary>
		/// Relies on dic_MapCategory entries and their Btn_Category controls created in
		/// SetControl_Common, so BindUIControls must already have run.
		/// </summary>
		public override void BindUIEvents()
		{
			#region 일반 업적 UIEvent
				BindEvent(dic_MapCategory[E_SelectType.E_CONTENTS].Btn_Category, new EventDelegate.Callback(OnClick_Contents));
				BindEvent(dic_MapCategory[E_SelectType.E_CUSTOM].Btn_Category, new EventDelegate.Callback(OnClick_Custom));
				BindEvent(dic_MapCategory[E_SelectType.E_NORMAL].Btn_Category, new EventDelegate.Callback(OnClick_NormalBattle));
			#endregion
		}
		
		public override void Init()
		{
		}

		private void SetControl_Common()
		{
			#region 일반 업적 초기화
				// The contents grid prefab is unloaded and then loaded again under UI_NAME before
				// any control below it is bound.
				NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "PVP_AchievementGrid_Contents");
				NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "PVP_AchievementGrid_Contents");
			#endregion

			#region 기갑전 업적 UI 초기화

			// Label_CompleteRate
			this.BindControl(UIObject.transform, ref _labelCompleteRate, "Label_CompleteRate");
			
			// DragPanel_Contents
			this.BindControl(UIObject.transform, ref _scrollView, "DragPanel_Contents");
			
			// PVP_AchievementGrid_Contents
			this.BindControl(UIObject.transform, ref _grid, "PVP_AchievementGrid_Contents");

			// The custom and normal tabs each have their own scroll view and grid. These grids
			// hold the template rows cloned later.
			this.BindControl(UIObject.transform, ref ScrollView_CustomAchieve, "DragPanel_Custom");
			this.BindControl(UIObject.transform, ref Grid_CustomAchieve, "PVP_AchievementGrid_Custom");

			this.BindControl(UIObject.transform, ref ScrollView_NormalAchieve, "DragPanel_NormalBattle");
			this.BindControl(UIObject.transform, ref Grid_NormalAchieve, "PVP_AchievementGrid_NormalBattle");

			#endregion

			// Adding a key twice throws, so SetControl_Common can run only once per dialog
			// instance.
			dic_MapCategory.Add(E_SelectType.E_CONTENTS, new UICategoryInfo());
			dic_MapCategory.Add(E_SelectType.E_CUSTOM, new UICategoryInfo());
			dic_MapCategory.Add(E_SelectType.E_NORMAL, new UICategoryInfo());

			// Trans_Root points at the same DragPanel object that was bound as a scroll view
			// above. Hiding it hides that whole tab.
			dic_MapCategory[E_SelectType.E_CONTENTS].Trans_Root = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_Contents");
			dic_MapCategory[E_SelectType.E_CUSTOM].Trans_Root = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_Custom");
			dic_MapCategory[E_SelectType.E_NORMAL].Trans_Root = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_NormalBattle");

			// The checkbox is bound twice: as a button for the click event and as a toggle whose
			// value the OnClick handlers test.
			this.BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_CONTENTS].Btn_Category, "Checkbox_Contents");
			this.BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_CONTENTS].Toggle_Category, "Checkbox_Contents");
			// The Available badge under each checkbox starts hidden and is shown by
			// Set_UpdateAchieve only for a positive count.
			dic_MapCategory[E_SelectType.E_CONTENTS].Trans_UpdateAchieve = NkUtil.GetChildNoRecursive(dic_MapCategory[E_SelectType.E_CONTENTS].Btn_Category.transform, "Available");
			this.BindControl( dic_MapCategory[E_SelectType.E_CONTENTS].Trans_UpdateAchieve, ref dic_MapCategory[E_SelectType.E_CONTENTS].Label_UpdateAchieve, "Label_Complete");

			dic_MapCategory[E_SelectType.E_CONTENTS].Trans_UpdateAchieve.gameObject.SetActive(false);

			this.BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_CUSTOM].Btn_Category, "Checkbox_Custom");
			this.BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_CUSTOM].Toggle_Category, "Checkbox_Custom");
			dic_MapCategory[E_SelectType.E_CUSTOM].Trans_UpdateAchieve = NkUtil.GetChildNoRecursive(dic_MapCategory[E_SelectType.E_CUSTOM].Btn_Category.transform, "Available");
			this.BindControl( dic_MapCategory[E_SelectType.E_CUSTOM].Trans_UpdateAchieve, ref dic_MapCategory[E_SelectType.E_CUSTOM].Label_UpdateAchieve, "Label_Complete");

			dic_MapCategory[E_SelectType.E_CUSTOM].Trans_UpdateAchieve.gameObject.SetActive(false);

			this.BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_NORMAL].Btn_Category, "Checkbox_NormalBattle");
			this.BindControl(UIObject.transform, ref dic_MapCategory[E_SelectType.E_NORMAL].Toggle_Category, "Checkbox_NormalBattle");
			dic_MapCategory[E_SelectType.E_NORMAL].Trans_UpdateAchieve = NkUtil.GetChildNoRecursive(dic_MapCategory[E_SelectType.E_NORMAL].Btn_Category.transform, "Available");
			this.BindControl( dic_MapCategory[E_SelectType.E_NORMAL].Trans_UpdateAchieve, ref dic_MapCategory[E_SelectType.E_NORMAL].Label_UpdateAchieve, "Label_Complete");

			dic_MapCategory[E_SelectType.E_NORMAL].Trans_UpdateAchieve.gameObject.SetActive(false);
		}

		/// <summary>
		/// e_type must be 1 to 3. For example, e_type 2 (E_NORMAL) shows DragPanel_NormalBattle and
		/// hides the other two panels. All three tabs are then refilled whatever tab is chosen, and
		/// the rate label shows the chosen tab's counters.
		/// </summary>
		public void Active_Category(int e_type)
		{
			bool bIsCustom = (e_type == (int)E_SelectType.E_CUSTOM ? true : false);

			for (int nIdx = 0; nIdx < (int)E_SelectType.E_MAX; ++nIdx)
			{
				// Index 0 is E_NONE, which has no dictionary entry, so it is skipped.
				if( nIdx == 0 )
					continue;

				bool bActive = (nIdx == e_type  ? true : false);
				dic_MapCategory[(E_SelectType)nIdx].Trans_Root.gameObject.SetActive(bActive) ;
			}
			dic_MapCategory[(E_SelectType)e_type].Toggle_Category.value = true;
			
			// SetData(false) reuses the last sorted buckets but still zeroes and recounts
			// Curr_Contents_AchieveCompleteCnt. The two Update calls rebuild their own lists and
			// counters, so these counts are fresh before the switch reads them.
			Update_CustomUI();
			Update_NormalUI();
			SetData(false);

			// Picks the counter pair of the selected tab. Each pair was just refreshed by the
			// calls above.
			switch( e_type)
			{
			case (int)E_SelectType.E_CUSTOM:
				Set_Total_Achievement(Curr_Usemap_AchieveCount, Max_Usemap_AchieveCount ); 
				break;
			case (int)E_SelectType.E_NORMAL:
				Set_Total_Achievement(Curr_Map_AchieveCount, Max_Map_AchieveCount ); 
				break;
			case (int)E_SelectType.E_CONTENTS:
				Set_Total_Achievement(Curr_Contents_AchieveCount, Max_Contents_AchieveCount ); 
				break;
			}
		}



		public override void Close()
		{
			base.Close();
		}
		

		public override void Hide()
		{
			base.Hide();
		}

		public override void Show()
		{
			base.Show();
		}
		
		/// <summary>
		/// SetData(true) must come first, because Active_Category only calls SetData(false) and
		/// would otherwise fill rows from empty buckets. The badges are set last, after every tab's
		/// claimable count has been computed.
		/// </summary>
		public override void Open()
		{
			base.Open();
			SetData(true);
			Active_Category((int)E_SelectType.E_CUSTOM);
			Set_UpdateAchieve(E_SelectType.E_CUSTOM);
			Set_UpdateAchieve(E_SelectType.E_NORMAL);
			Set_UpdateAchieve( E_SelectType.E_CONTENTS );
		}
		#endregion

		/// <summary>
		/// The percentage is truncated by the int cast. For example, 7 of 30 gives 23.33, shown as
		/// "23%[-] (7/30)", where [-] closes an NGUI color tag. N0 adds group separators to large
		/// counts.
		/// </summary>
		public void Set_Total_Achievement( int CurrCount, int TotalCount )
		{
			int nRate = (int)((float)CurrCount / (float)TotalCount * 100);
			_labelCompleteRate.text = string.Format("{0:N0}%[-] ({1:N0}/{2:N0})", nRate, CurrCount, TotalCount);
		}

		#region 컨텐츠 업적 내용
		public void SetControl_Contents()
		{
			// The scene object named UIEventAchievement must exist when this runs. Its first
			// MonoBehaviour component is the fallback click target for reward buttons.
			GameObject objPrefab = GameObject.Find("UIEventAchievement");
			MonoBehaviour uiEventAchievement = (MonoBehaviour)objPrefab.GetComponent(typeof(MonoBehaviour));
			
			_contentItemList.Clear();
			// Content rows are looked up as Content01, Content02 and so on, up to the number of
			// table kinds. A missing row is skipped, so row i always sits at -cellHeight * (i - 1)
			// whether or not earlier rows exist.
			for (int i=1; i<=NrTSingleton<TablePvPAchievementInfo>.Instance.GetList().Count; ++i)
			{
				string name = string.Format("Content{0:D2}", i);
				Transform transContent = NkUtil.GetChildNoRecursive(_grid.transform, name);
				if (null == transContent)
				{
					continue;
				}
				
				ContentItem item = new ContentItem();
				
				item._go = transContent.gameObject;
				{    // 리파지션
					// Example: with cellHeight 100, row Content03 gets y = -200.
					float initalHeight = -_grid.cellHeight * (i - 1);
					Vector3 _pos = item._go.transform.localPosition;
					_pos.y = initalHeight;
					item._go.transform.localPosition = _pos;
				}
				
				// Label_Title
				this.BindControl(transContent, ref item._labelTitle, "Label_Title");
				
				// Star(Grid)
				Transform transStar = NkUtil.GetChildNoRecursive(transContent, "Star");
				// Index j - 1 of _sprSpriteList holds Sprite_j. SetDataItem relies on this when it
				// walks indices 0 to 4.
				Transform transStarGrid = NkUtil.GetChildNoRecursive(transStar, "Grid");
				item._sprSpriteList.Clear();
				for (int j=1; j<=5; ++j)
				{
					UISprite sprite = null;
					string name2 = string.Format("Sprite_{0}", j);
					{
						this.BindControl(transStarGrid, ref sprite, name2);
					}
					item._sprSpriteList.Add(sprite);
				}
				
				// Label_Status
				this.BindControl(transContent, ref item._labelStatus, "Label_Status");
				
				// Gauge
				Transform transGauge = NkUtil.GetChildNoRecursive(transContent, "Gauge");
				
				// Label_Mount
				this.BindControl(transGauge, ref item._labelMount, "Label_Mount");
				
				// ProgressBar
				this.BindControl(transGauge, ref item._sliderProgressBar, "ProgressBar");
				
				// Sprite (jade)
				this.BindControl(transContent, ref item._sprCash, "Sprite (jade)");
				
				// Label_RewardCash
				this.BindControl(transContent, ref item._labelRewardCash, "Label_RewardCash");
				
				// TextBox_Approach
				{
					Transform transTextBoxApproach = NkUtil.GetChildNoRecursive(transContent, "TextBox_Approach");
					item._goApproach = transTextBoxApproach.gameObject;
				}
				
				// Label_Max
				this.BindControl(transContent, ref item._labelMax, "Label_Max");
				
				// RewardGet_Button
				this.BindControl(transContent, ref item._btnRewardGet, "RewardGet_Button");
				// A button with a UIButtonMessage gets UIEventAchievement as its target. Otherwise
				// an onClick delegate calls OnClickRewardGet on that object's first MonoBehaviour.
				// SetDataItem stores the row's kind in the button data either way.
				UIButtonMessage click_message = item._btnRewardGet.GetComponent<UIButtonMessage>();
				if(null != click_message)
				{
					click_message.target = GameObject.Find("UIEventAchievement");
				}
				else
				{
					item._btnRewardGet.onClick.Add(new EventDelegate(uiEventAchievement, "OnClickRewardGet"));
				}
				
				_contentItemList.Add(item);
			}

			// The close button is wired once, after the row loop, to OnClickClose on the first
			// MonoBehaviour of the UIEventCommon scene object.
			GameObject objPrefab2 = GameObject.Find("UIEventCommon");
			MonoBehaviour uiEventCommon = (MonoBehaviour)objPrefab2.GetComponent(typeof(MonoBehaviour));
			
			Transform win = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
			UIButton btnClose = null;
			this.BindControl(win, ref btnClose, "CloseButton");
			btnClose.onClick.Add(new EventDelegate(uiEventCommon, "OnClickClose"));
		}
		
		/// <summary>
		/// Defaults to targetKind 0 and a count refresh. No star effect plays unless some kind
		/// equals 0.
		/// </summary>
		public void SetData(bool isSort)
		{
			SetData(isSort, 0);
		}
		
		public void SetData(bool isSort, int targetKind)
		{
			SetData(isSort, targetKind, true);
		}
		
		/// <summary>
		/// Computes the contents totals, optionally re-buckets every kind, and then fills rows in
		/// bucket order. For example, if MAX_PVP_ACHIEVEMENT_STEP were 10 with 12 kinds, the total
		/// would be 120, and kinds at steps 3, 0 and 7 would add 10 to curCount.
		/// </summary>
		public void SetData(bool isSort, int targetKind, bool isRefreshCount)
		{
			Dictionary<int, Dictionary<byte, NrPvPAchievementInfo>> dic = NrTSingleton<TablePvPAchievementInfo>.Instance.GetList();
			int stepPerKind = DEFINE.GameDefine.MAX_PVP_ACHIEVEMENT_STEP;
			int kindCount = dic.Count;
			int totalCount = stepPerKind * kindCount;
			int curCount = 0;
			foreach (int key in dic.Keys)
			{
				byte step = NrTSingleton<CPvPAchievement>.Instance.GetStep(key);
				curCount += step;
			}
			
			Max_Contents_AchieveCount = totalCount;
			Curr_Contents_AchieveCount = curCount;
			
			// With isRefreshCount false, the claimable count keeps its old value and the
			// completedList loop below does not add to it.
			if (isRefreshCount)
			{
				Curr_Contents_AchieveCompleteCnt = 0;
			}

			if (isSort)
			{
				comingsoonList.Clear();
				notyetList.Clear();
				completedList.Clear();
				allCompletedList.Clear();
				
				foreach (int kind in NrTSingleton<TablePvPAchievementInfo>.Instance.GetList().Keys)
				{
					OrderInfo info = new OrderInfo();
					info.kind = kind;
					info.isComingSoon = NrTSingleton<CPvPAchievement>.Instance.IsComingSoon(kind);
					info.rate = NrTSingleton<CPvPAchievement>.Instance.GetStepRate(kind);
					info.order = NrTSingleton<CPvPAchievement>.Instance.GetOrder(kind);
					info.isAllComplete = NrTSingleton<CPvPAchievement>.Instance.IsAllComplete(kind);
					
					// The checks run in order, so a kind with rate 1.0 goes to completedList even
					// if it is also coming soon. A kind reaches allCompletedList only when rate is
					// below 1 and it is not coming soon. The final else-if is always true when
					// reached.
					if (1.0f <= info.rate)
					{
						completedList.Add(info);
					}
					else if (info.isComingSoon)
					{
						// 임박
						comingsoonList.Add(info);
					}
					else if (info.isAllComplete)
					{
						// 모두완료
						allCompletedList.Add(info);
					}
					else if (!info.isAllComplete)
					{
						// 미완료
						notyetList.Add(info);
					}
				}
				
				// completedList, comingsoonList and allCompletedList sort by order ascending.
				// notyetList sorts by rate descending, with order breaking ties.
				completedList.Sort(SortByOrder);
				comingsoonList.Sort(SortByOrder);
				notyetList.Sort(SortByRate);
				allCompletedList.Sort(SortByOrder);
			}
			
			// Rows fill in the sequence completed, coming soon, not yet, all complete. Kinds
			// beyond the row count are skipped because itemIdx stops growing, and rows beyond the
			// kind count are not touched here.
			int itemIdx = 0;
			
			foreach (OrderInfo info in completedList)
			{
				if (itemIdx >= _contentItemList.Count)
				{
					continue;
				}
				
				SetDataItem(_contentItemList[itemIdx], info.kind, targetKind, false);
				++itemIdx;
				
				// The claimable count only counts completedList kinds that got a row.
				if (isRefreshCount)
				{
					++Curr_Contents_AchieveCompleteCnt;
				}
			}
			
			foreach (OrderInfo info in comingsoonList)
			{
				if (itemIdx >= _contentItemList.Count)
				{
					continue;
				}
				
				// Only coming-soon rows pass true, which shows their TextBox_Approach.
				SetDataItem(_contentItemList[itemIdx], info.kind, targetKind, true);
				++itemIdx;
			}
			
			foreach (OrderInfo info in notyetList)
			{
				if (itemIdx >= _contentItemList.Count)
				{
					continue;
				}
				
				SetDataItem(_contentItemList[itemIdx], info.kind, targetKind, false);
				++itemIdx;
			}
			
			foreach (OrderInfo info in allCompletedList)
			{
				if (itemIdx >= _contentItemList.Count)
				{
					continue;
				}
				
				SetDataItem(_contentItemList[itemIdx], info.kind, targetKind, false);
				++itemIdx;
			}
			
			if (_isOpened && isSort)
			{
				_scrollView.ResetPosition();
			}
			_isOpened = true;
		}
		
		/// <summary>
		/// Decrements the contents claimable count with a floor of 0 and updates the badge. It does
		/// not refill or re-sort the rows.
		/// </summary>
		public void OnComplete_ContentsAchieve()
		{
			--Curr_Contents_AchieveCompleteCnt;
			if( Curr_Contents_AchieveCompleteCnt <= 0  )
				Curr_Contents_AchieveCompleteCnt = 0;
			Set_UpdateAchieve( E_SelectType.E_CONTENTS, Curr_Contents_AchieveCompleteCnt ); 
		}

		/// <summary>
		/// Reads the current step, or 0 when there is no record. Display text comes from the next
		/// step's table row, and that falls back to the current step's row when no next row exists.
		/// </summary>
		private void SetDataItem(ContentItem item, int kind, int targetKind, bool isComingSoon = false)
		{
			item._labelTitle.text = NrTSingleton<CPvPAchievement>.Instance.GetTitle(kind);
			
			CPvPAchievementInfo cur = NrTSingleton<CPvPAchievement>.Instance.Get(kind);
			byte curStep = (cur == null) ? (byte)0 : cur.Step;
			NrPvPAchievementInfo curAi = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, curStep);
			
			// 다음 단계 처리
			byte nextStep = (byte)(curStep + 1);
			NrPvPAchievementInfo nextAi = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, nextStep);
			if (null == nextAi)
			{
				nextAi = curAi;
			}

			// 스프라이트 보이기
			int showSpriteIndex = -1;
			int showSpriteCount = 0;
			// Every two steps make one full star and an odd step adds a half star. For example,
			// curStep 7 gives full stars at 0 to 2, a half star at 3 and an empty star at 4, with
			// showSpriteIndex 3.
			for (int i=0; i<5; ++i)
			{
				string spriteName = string.Empty;
				
				if (i < curStep / 2)
				{
					spriteName = "Icon_Star";
					showSpriteIndex = i;
					showSpriteCount = curStep;
				}
				else if (curStep / 2 == i && 0 < curStep % 2)
				{
					spriteName = "Icon_Star_Half";
					showSpriteIndex = i;
					showSpriteCount = curStep;
				}
				else
				{
					spriteName = "Icon_Star_Empty";
				}
				
				item._sprSpriteList[i].spriteName = spriteName;
				// Hides any existing effect before the new star state is shown. The check repeats
				// on each of the five passes.
				if( null != item._goEffectPrefab )
					item._goEffectPrefab.SetActive( false );
			}


			// The effect plays only for the requested kind and only when at least one star is full
			// or half, which means curStep is above 0.
			if (kind == targetKind)
			{
				if (0 <= showSpriteIndex)
				{
					ShowStarEffect(item, showSpriteIndex);
				}
			}

			// 제일 높은 단계에서 보상 안보임
			int rewardCash = (curStep < DEFINE.GameDefine.MAX_PVP_ACHIEVEMENT_STEP ? nextAi.RewardCash : 0);
			// isMaxLevel is true while curStep is below the maximum. It shows status, count,
			// gauge, cash and stars, and Label_Max is shown only when it is false.
			bool isMaxLevel = (curStep < DEFINE.GameDefine.MAX_PVP_ACHIEVEMENT_STEP ? true : false);

			// LabelStatus ***** %[-] > 달성률 처리 > 다음단계 점프때문에 다음단계 가져옴
			string formatStatus = string.Empty;
			// Replaces "param" in the next step's StatusText. For example, Param 1500 becomes
			// "1,500[-]". An empty StatusText leaves the label blank.
			if( !string.IsNullOrEmpty(nextAi.StatusText) )
			{
				string strOutParam = string.Format("{0:N0}[-]", nextAi.Param );
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref formatStatus, nextAi.StatusText, "param", strOutParam);
			}
			item._labelStatus.text = formatStatus;
			item._labelStatus.gameObject.SetActive(isMaxLevel);

			// LabelMount  PB Value // 카운트 >>내가 한것 서버에서 보냄 
			int val = NrTSingleton<CPvPAchievement>.Instance.GetParam(kind);
			int max = NrTSingleton<CPvPAchievement>.Instance.GetMaxMount(kind);

			item._labelMount.text = string.Format("{0:N0}[-] / {1:N0}[-]", val, max);
			item._labelMount.gameObject.SetActive(isMaxLevel);

			//PB    서버 보냄 
			item._sliderProgressBar.value = NrTSingleton<CPvPAchievement>.Instance.GetStepRate(kind);
			item._sliderProgressBar.gameObject.SetActive(isMaxLevel);

			// 보상  기갑전업적쪽이랑 동일 
			item._sprCash.gameObject.SetActive(isMaxLevel);
			item._labelRewardCash.text = string.Format("{0:N0}[-]", rewardCash);
			item._labelRewardCash.gameObject.SetActive(isMaxLevel);

			// Approach  업적콘텐츠 결정 +인터페이스 경험치의 체인지로 바뀜 >다른상황
			item._goApproach.SetActive(isComingSoon);
			item._labelMax.gameObject.SetActive(!isMaxLevel);
			item._btnRewardGet.data = kind;
			// The claim button is enabled only below the maximum step and when val >= max. For
			// example, val 30 and max 30 enable it, but val 29 does not.
			bool bIsCompleteAchieve = (max <= val ? true : false);
			if (isMaxLevel && bIsCompleteAchieve)
			{
				item._btnRewardGet.isEnabled = true;
			}
			else
			{
				item._btnRewardGet.isEnabled = false;
			}
			
			foreach (UISprite sprite in item._sprSpriteList)
			{
				if (null == sprite)
				{
					continue;
				}
				
				sprite.gameObject.SetActive(isMaxLevel);
			}
		}
		
		/// <summary>
		/// Loads and instantiates the effect once per row and reuses it afterwards, reparenting it
		/// under the star at index. If the load fails, nothing is shown and no sound plays.
		/// </summary>
		private void ShowStarEffect(ContentItem item, int index)
		{
			if (null != item._goEffectPrefab)
			{
				item._goEffectPrefab.SetActive(false);
			}

			if (null == item._goEffectPrefab)
			{
				string pathString = "Prefabs/Effects/eff_ui_questachievement";

				UnityEngine.Object objEffect = TsLoaderManager.Instance.Load_Object(pathString);

				if (null == objEffect)
				{
					return;
				}
				item._goEffectPrefab = UnityEngine.Object.Instantiate(objEffect) as GameObject;
			}

			if (null == item._goEffectPrefab)
			{
				return;
			}

			// The local position keeps y and z from the sprite's world position and sets x to half
			// the sprite's width.
			Vector3 p = item._sprSpriteList[index].transform.position;
			p.x = item._sprSpriteList[index].width * 0.5f;
			item._goEffectPrefab.transform.parent = item._sprSpriteList[index].transform;
			item._goEffectPrefab.transform.localPosition = p;
			item._goEffectPrefab.SetActive(true);

			AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_TASK_COMPLETE", AudioManager.ePlayType.OVERLAP );

		}
		
		
		
		/// <summary>
		/// Ascending by order. Equal orders compare as 0, so List.Sort may place them in any order.
		/// </summary>
		private int SortByOrder(OrderInfo info1, OrderInfo info2)
		{
			if (info1.order < info2.order)
			{
				return -1;
			}
			else if (info1.order == info2.order)
			{
				return 0;
			}
			
			return 1;
		}
		
		/// <summary>
		/// Higher rate first, with lower order breaking ties. For example, (0.5, order 3) comes
		/// before (0.2, order 1), and (0.5, 2) comes before (0.5, 3).
		/// </summary>
		private int SortByRate(OrderInfo info1, OrderInfo info2)
		{
			if (info1.rate > info2.rate)
			{
				return -1;
			}
			else if (info1.rate == info2.rate)
			{
				if (info1.order < info2.order)
				{
					return -1;
				}
				else if (info1.order == info2.order)
				{
					return 0;
				}
			}
			
			return 1;
		}
		#endregion

		/// <summary>
		/// The first call returns false and sets the latch. Later calls return true until
		/// Set_Click_Check(false) clears it.
		/// </summary>
		public bool Get_IsAlreadyClick()
		{
			if( ClickCheck == true )
				return true;

			ClickCheck = true;

			return false;
		}

		public void Set_Click_Check( bool a_bValue)
		{
			ClickCheck = a_bValue;
		}

		#region 기갑전 업적 관련
			/// <summary>
			/// Clones the grid's template child once per tier, rows times 3. Binding then walks
			/// children 0 to N - 1, which covers the template and all but the last clone, and
			/// renames each to "Custom". Only the last clone keeps the template's name, so the
			/// lookup at the end finds and destroys that unbound clone.
			/// </summary>
			private void SetControl_Custom()
			{

				{//테이블 갯수만큼 구조체를 가진 프리펩을 복사 
					Max_Usemap_AchieveCount = NrTSingleton<BaseTable.TableUsemapControl>.Instance.GetListCount() * 3;

					// With no template child nothing is cloned, and GetChild in the binding loop
					// below would then be out of range.
					if( Grid_CustomAchieve.transform.childCount != 0)
					{
						Transform TransChild = Grid_CustomAchieve.transform.GetChild(0);
						Copy_Grid_GameObject( TransChild, Max_Usemap_AchieveCount);
					}
				}

				#region 구조체 가진 프리팹 바인딩
				int nCount = 0;
				for (int i = 0; i < NrTSingleton<BaseTable.TableUsemapControl>.Instance.GetListCount(); ++i)
				{
					for (int j = 0; j < 3; ++j)
					{
						Transform transElement = Grid_CustomAchieve.transform.GetChild(nCount);
						if (null == transElement)
						{
							continue;
						}
						transElement.gameObject.SetActive(true);
						string strName = string.Format("Custom");
						transElement.gameObject.name = strName;
						
						CommonAchieve_UI uiInfo = new CommonAchieve_UI();
						uiInfo.GameObj_Root = transElement.gameObject;
						
						#region ***Title
							BindControl(transElement, ref uiInfo.Label_Title, "Label_Title");
						#endregion
						
						#region Status	
							{
								// Only the first star sprite is kept, and the rest of the star
								// grid is hidden, so each tier shows one star.
								Transform trans_Status = NkUtil.GetChildNoRecursive(transElement, "Star");
								Transform grid_Status = NkUtil.GetChildNoRecursive(trans_Status, "Grid");
								for( int index = 0; index < grid_Status.childCount; ++index)
								{
									if( index == 0)
									{
										uiInfo.Sprite_Star = grid_Status.GetChild(index).GetComponent<UISprite>();
									}
									else
									{
										grid_Status.GetChild(index).gameObject.SetActive(false);
									}

								}
							}
							
							BindControl(transElement, ref uiInfo.Label_Status, "Label_Status");
						#endregion
						
						#region Gauge
							{
								Transform transGauge = NkUtil.GetChildNoRecursive(transElement, "Gauge");

								BindControl(transGauge, ref uiInfo.Label_Mount, "Label_Mount");
								BindControl(transGauge, ref uiInfo.Slider_Achieve, "ProgressBar");
							}


						#endregion
						
						#region Reward
							BindControl(transElement, ref uiInfo.Btn_Reward, "RewardGet_Button");
							// The jade sprite, exploit sprite and reward label are children of the
							// reward button, not of the row.
							BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Sprite_Cash, "Sprite_Jade");
							BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Sprite_Exploit, "Sprite_Exploit");							
							BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Label_Reward, "Label_Reward");

							{
								Transform transApproch = NkUtil.GetChildNoRecursive(transElement, "TextBox_Approach");
								uiInfo.GameObj_Approch = transApproch.gameObject; 
							}
						
							BindControl(transElement, ref uiInfo.Label_Max, "Label_Max");
							uiInfo.Label_Max.gameObject.SetActive(false);
							
							uiInfo.Trans_Max = NkUtil.GetChildNoRecursive(transElement, "Sprite_MaxBg");
							uiInfo.Trans_Max.gameObject.SetActive(false);
						#endregion
						
						// Every row in both tabs uses OnClick_Reward, which reads the
						// CommonAchieve_Info stored in the button data by Update_CustomUI or
						// Update_NormalUI.
						BindEvent(uiInfo.Btn_Reward, new EventDelegate.Callback(OnClick_Reward));
						m_listCustomAchieve_UI.Add(uiInfo);
						++nCount;
					}
				}
				#endregion
				
				Transform Trans_PrefabObj = NkUtil.GetChildNoRecursive(Grid_CustomAchieve.transform, "PVP_Achievement_Custom");
				// Unity's Destroy is deferred to the end of the frame, so the clone still counts
				// as a child until then.
				UnityEngine.Object.Destroy(Trans_PrefabObj.gameObject);
			}
			
			private void OnClick_Reward()
			{
				// UIButtonEx.current is the button being clicked. The cast expects a
				// CommonAchieve_Info in its data, which the Update methods set.
				CommonAchieve_Info data = (CommonAchieve_Info)UIButtonEx.current.data;
				Send_Get_Reward(data);
			}
			
			private void Send_Get_Reward( CommonAchieve_Info data)
			{
				if( true == NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(2) )
					return;

				// A row that is not claimable shows a system message and no request is sent.
				if( data.IsCanReward == false)
				{
					GlobalFunc.SetSystemMessage("보상조건이 충족되지 않았습니다");
					return;
				}
					
				// i32UIIndex carries the row slot assigned at display time, the same index
				// OnComplete_Usemap_Reward and OnComplete_Normal_Reward use into the row lists.
				PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_COMPLETE_REQ packet = new PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_COMPLETE_REQ();
				packet.i32UsemapKind = data.MapKind;
				packet.byBattleType = (byte)data.BattleType;
				packet.byRewardType = (byte)data.RewardIndex;
				packet.i32CurrValue = data.CurrValue;
				packet.i32UIIndex = data.UIIndex;
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_MAP_ACHIEVE_COMPLETE_REQ, packet );
			}

			/// <summary>
			/// Resets both usemap counters and rebuilds the list with three tiers per usemap row. A
			/// row whose map info is missing, whose maptype is not 3, or that is limited by the
			/// tutorial manager adds none of its tiers. Each kept tier is then classified and
			/// counted.
			/// </summary>
			private List<CommonAchieve_Info> Get_List_CustomAchieve_Info()
			{
				Curr_Usemap_AchieveCompleteCnt = 0;
				Curr_Usemap_AchieveCount = 0;

				int DataIndex = 0;
				m_listCustomAchieve_Info.Clear();
				//상단 sort, 하단 milestone에서 설정했던 데이터 가져옴.
				foreach( BaseTable.NrTableUsemapControl data in NrTSingleton<BaseTable.TableUsemapControl>.Instance.GetList() )
				{
					for( int Index = 0; Index < 3; ++Index)
					{
						// The map info lookup does not depend on Index, so all three tiers of a
						// row pass or fail together.
						BaseTable.NrPvpMapInfo t_data = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(data.kind + 1000000 );

						if (null == t_data)
						{
							NDebug.LogWarning("NrPvpMapInfo is null - kind {0}", data.kind + 1000000);
							continue;
						}

						if( t_data.maptype != 3)
							continue;


						if( NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(t_data.open_tutorial_kind, false) ||
							NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(t_data.close_tutorial_kind, true) )
						{
							continue;
						}

						CommonAchieve_Info commondata = new CommonAchieve_Info();
						commondata.BattleType = 4;
						commondata.DataIndex = DataIndex;
						commondata.MapKind = data.kind;
						commondata.RewardIndex = Index;
						commondata.IsAchievement = NrTSingleton<UsemapAchieveManager>.Instance.Is_Complete_Achieve(data.kind, Index);
						commondata.IsCompleteReward = NrTSingleton<UsemapAchieveManager>.Instance.Is_Complete_Reward(data.kind, (byte)Index );
						// Claimable means achieved but not yet received. Such tiers count toward
						// the badge, and received tiers count toward the rate label.
						commondata.IsCanReward = (commondata.IsAchievement == true && commondata.IsCompleteReward == false);
						float RewardValue = data.reward_Value[Index];
						commondata.CurrValue = NrTSingleton<UsemapAchieveManager>.Instance.Get_CurrentAchieve_Value(data.kind, Index);

						if( true == commondata.IsCanReward)
						{
							commondata.SortType = (int)E_SORT_TYPE.E_CAN_RECIEVE_ACHIEVEMENT;
							++Curr_Usemap_AchieveCompleteCnt;
						}
						else if( true == commondata.IsCompleteReward)
						{
							commondata.SortType = (int)E_SORT_TYPE.E_COMPLETE;
							++Curr_Usemap_AchieveCount;
						}
						else
						{ 
							// A non-positive target uses divisor 1. For example, CurrValue 40 of
							// 50 gives 0.8 and is soon, 39 gives 0.78 and is not complete, and
							// with target 0 any CurrValue of 1 or more is soon.
							float ProgressValue = commondata.CurrValue / (RewardValue <= 0 ? 1.0f : RewardValue); 
							if( ProgressValue >= 0.8f )
								commondata.SortType = (int)E_SORT_TYPE.E_SOON_ACHIEVEMENT;
							else
								commondata.SortType = (int)E_SORT_TYPE.E_NOT_COMPLETE;
						}
						m_listCustomAchieve_Info.Add(commondata);

						// DataIndex grows only for kept tiers, so it records table order among the
						// entries actually listed.
						++DataIndex;
					}
				}

				m_listCustomAchieve_Info.Sort(SortByType);

				return m_listCustomAchieve_Info;
			}

			/// <summary>
			/// Row i shows entry i of the sorted list, and rows beyond the list are hidden. UIIndex
			/// and the button data are set before the table lookup, so the click handler sees the
			/// current entry.
			/// </summary>
			public void Update_CustomUI()
			{
				List<CommonAchieve_Info> CustomList = Get_List_CustomAchieve_Info();

				for( int i = 0; i < m_listCustomAchieve_UI.Count; ++i )
				{
					CommonAchieve_UI uiInfo = m_listCustomAchieve_UI[i];

					if( i >= CustomList.Count)
					{
						uiInfo.GameObj_Root.SetActive(false);
						continue;
					}

					CommonAchieve_Info data = CustomList[i];
					data.UIIndex = i;

					uiInfo.GameObj_Root.SetActive(true);
					uiInfo.Btn_Reward.data = data;
					BaseTable.NrTableUsemapControl table_Data = NrTSingleton<BaseTable.TableUsemapControl>.Instance.Get(data.MapKind);
					if( table_Data == null )
					{
						NDebug.LogError("NrTableUsemapControl is null - kind {0}", data.MapKind);
						continue;
					}

					#region Var 계산
					int langType = table_Data.reward_Lang_ID[data.RewardIndex];
					int		RewardValue = table_Data.reward_Value[data.RewardIndex];// 1000
					int		CurrValue = NrTSingleton<UsemapAchieveManager>.Instance.Get_CurrentAchieve_Value(data.MapKind, data.RewardIndex);//아까 받은 던전보스 처치 횟수 - UI에서 현재 step에 설정한 값
					int		RewardCash = table_Data.reward_Cash[data.RewardIndex]; // 업적 보상 재화(Jade)
					int		RewardExploit = table_Data.reward_Exploit[data.RewardIndex]; // 업적 보상 재화(Jade)
					#endregion
					#region 표시 갱신
					uiInfo.Label_Title.text = ValtaNix.NTextManager.Instance.GetText("usemap", table_Data.title_lang_id);
					
					string KeyString = string.Empty;
					string FormString = string.Empty;
					{
						KeyString = ValtaNix.NTextManager.Instance.GetText("UseMap", langType );
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref FormString, KeyString, "param", RewardValue);//UI_01
						uiInfo.Label_Status.text = FormString;
					}

					string spriteName = (data.IsCompleteReward == true ? "Icon_Star" : "Icon_Star_Empty");
					uiInfo.Sprite_Star.spriteName = spriteName;

					if( uiInfo.GameObj_Effect != null )
						uiInfo.GameObj_Effect.SetActive( false );

					// A tier with no cash reward shows the exploit sprite and value instead. For
					// example, cash 0 and exploit 200 shows 200 with interface text 2116.
					bool bIsExploit = RewardCash == 0 ? true : false;
					uiInfo.Sprite_Exploit.gameObject.SetActive(bIsExploit);
					uiInfo.Sprite_Cash.gameObject.SetActive(!bIsExploit);

					int RewardResultValue = bIsExploit ? RewardExploit : RewardCash;
					int RewardTextID = bIsExploit ? 2116 : 2117;
					uiInfo.Label_Reward.text = string.Format("{0}{1:N0}[-]", ValtaNix.NTextManager.Instance.GetText("interface", RewardTextID ), RewardResultValue);

					uiInfo.Label_Mount.text = string.Format("{0:N0}[-] / {1:N0}[-]", CurrValue, RewardValue);
					
					// Capped at 1.0. For example, 120 of 100 fills the bar.
					float progressValue = Mathf.Min( (float)CurrValue / (float)RewardValue, 1.0f );
					uiInfo.Slider_Achieve.value = progressValue;
					bool isSoonAchieve = (data.SortType == (int)E_SORT_TYPE.E_SOON_ACHIEVEMENT ? true : false);
					uiInfo.GameObj_Approch.SetActive(isSoonAchieve);
					uiInfo.Label_Max.gameObject.SetActive(data.IsCompleteReward);
					uiInfo.Trans_Max.gameObject.SetActive(data.IsCompleteReward);
					
					uiInfo.Btn_Reward.isEnabled = data.IsCanReward;
					#endregion
				}

				// Re-lays out the grid after rows were shown or hidden and returns the scroll view
				// to its start on every refresh.
				Grid_CustomAchieve.Reposition();
				ScrollView_CustomAchieve.ResetPosition();
			}
			
			/// <summary>
			/// SortType descending, then DataIndex ascending. For example, (4, idx 5) comes before
			/// (3, idx 0), and (2, idx 1) comes before (2, idx 7).
			/// </summary>
			private int SortByType(CommonAchieve_Info info1, CommonAchieve_Info info2)
			{
				if (info1.SortType > info2.SortType)
				{
					return -1;
				}
				else if (info1.SortType == info2.SortType)
				{
					if (info1.DataIndex < info2.DataIndex)
					{
						return -1;
					}
					else if (info1.DataIndex == info2.DataIndex)
					{
						return 0;
					}
				}
				
				return 1;
			}

			/// <summary>
			/// Each clone is parented next to the template and keeps the template's name. Setting
			/// transform.parent keeps the world scale, so the local scale is copied back from the
			/// template afterwards.
			/// </summary>
			private void Copy_Grid_GameObject( Transform TransChild, int a_nCopyCount)
			{
				for( int i = 0; i < a_nCopyCount; ++i)
				{
					GameObject obj = UnityEngine.Object.Instantiate( TransChild.gameObject) as GameObject;
					obj.transform.parent = TransChild.parent;
					obj.transform.localScale = TransChild.localScale;
					obj.name = TransChild.name;
				}
			}
		#endregion

		#region 일반전 업적 관련

			/// <summary>
			/// One row per Battle_Map reward, using the same clone, bind, rename and destroy scheme
			/// as SetControl_Custom. The renaming to "Normal" leaves only the last, unbound clone
			/// with the template name "pvp_Achievement_NormalBattle".
			/// </summary>
			void SetControl_Normal()
			{
				#region 카운트 초기화
					Max_Map_AchieveCount = NrTSingleton<TablePvpBattleReward>.Instance.GetCount( (byte)ContentsMode.Battle_Map);	
				#endregion

				{//테이블 갯수만큼 구조체를 가진 프리펩을 복사 
					
					if( Grid_NormalAchieve.transform.childCount != 0)
					{
						Transform TransChild = Grid_NormalAchieve.transform.GetChild(0);
						Copy_Grid_GameObject( TransChild, Max_Map_AchieveCount);
					}
				}	

				#region 구조체 가진 프리팹 바인딩
				for (int i = 0; i < Max_Map_AchieveCount; ++i) 
				{
					Transform transElement = Grid_NormalAchieve.transform.GetChild(i);
					if (null == transElement)
					{
						continue;
					}
					transElement.gameObject.SetActive(true);
					string strName = string.Format("Normal");
					transElement.gameObject.name = strName;
					
					CommonAchieve_UI uiInfo = new CommonAchieve_UI();
					uiInfo.GameObj_Root = transElement.gameObject;
					
					#region ***Title
						BindControl(transElement, ref uiInfo.Label_Title, "Label_Title");
					#endregion
						
					#region Status	
						{
							Transform trans_Status = NkUtil.GetChildNoRecursive(transElement, "Star");
							Transform grid_Status = NkUtil.GetChildNoRecursive(trans_Status, "Grid");
							for( int index = 0; index < grid_Status.childCount; ++index)
							{
								if( index == 0)
								{
									uiInfo.Sprite_Star = grid_Status.GetChild(index).GetComponent<UISprite>();
								}
								else
								{
									grid_Status.GetChild(index).gameObject.SetActive(false);
								}
								
							}
						}
						
						BindControl(transElement, ref uiInfo.Label_Status, "Label_Status");
					#endregion
					
					#region Gauge
						{
							Transform transGauge = NkUtil.GetChildNoRecursive(transElement, "Gauge");
							
							BindControl(transGauge, ref uiInfo.Label_Mount, "Label_Mount");
							BindControl(transGauge, ref uiInfo.Slider_Achieve, "ProgressBar");
						}
							
							
					#endregion
					
					#region Reward
						BindControl(transElement, ref uiInfo.Btn_Reward, "RewardGet_Button");
						BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Sprite_Cash, "Sprite_Jade");
						BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Sprite_Exploit, "Sprite_Exploit");
						BindControl(uiInfo.Btn_Reward.transform, ref uiInfo.Label_Reward, "Label_Reward");
						
						{
							Transform transApproch = NkUtil.GetChildNoRecursive(transElement, "TextBox_Approach");
							uiInfo.GameObj_Approch = transApproch.gameObject; 
						}
						
						BindControl(transElement, ref uiInfo.Label_Max, "Label_Max");
						uiInfo.Label_Max.gameObject.SetActive(false);
						
						uiInfo.Trans_Max = NkUtil.GetChildNoRecursive(transElement, "Sprite_MaxBg");
						uiInfo.Trans_Max.gameObject.SetActive(false);
					#endregion
						
					BindEvent(uiInfo.Btn_Reward, new EventDelegate.Callback(OnClick_Reward));
					m_listNormalAchieve_UI.Add(uiInfo);
				}
				#endregion

				Transform Trans_PrefabObj = NkUtil.GetChildNoRecursive(Grid_NormalAchieve.transform, "pvp_Achievement_NormalBattle");
				UnityEngine.Object.Destroy(Trans_PrefabObj.gameObject);
			}

			/// <summary>
			/// Resets the normal counters and builds one entry per reward table key whose mode is
			/// ContentsMode.Battle_Map. It skips keys with missing map info or a tutorial limit,
			/// and classifies each entry with the same rules as the usemap tiers.
			/// </summary>
			private List<CommonAchieve_Info> Get_List_NormalAchieve_Info()
			{
				Curr_Map_AchieveCompleteCnt = 0;
				Curr_Map_AchieveCount = 0;

				int DataIndex = 0;
				m_listNormalAchieve_Info.Clear();
				//상단 sort, 하단 milestone에서 설정했던 데이터 가져옴.
				foreach (KeyValuePair<string, NrTablePvpBattleReward> list in NrTSingleton<TablePvpBattleReward>.Instance.GetDictionary())
				{
					// Keys need three dot-separated integers. For example, "101.1.2" gives
					// nMapKind 101, nWinLose 1 and nMode 2. A non-numeric part makes int.Parse
					// throw, and fewer parts make the indexing throw.
					string[] keyString = list.Key.Split('.');
					int nMapKind = int.Parse(keyString[0]);
					int nWinLose = int.Parse(keyString[1]);
					int nMode	 = int.Parse(keyString[2]);		// Battle_Map  = 2,		//!< 일반전
					
					if( nMode != (int)ContentsMode.Battle_Map  )
						continue;

					BaseTable.NrPvpMapInfo t_data = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(nMapKind);
					if( t_data == null )
					{
						NDebug.LogWarning("NrPvpMapInfo is null - kind {0}", nMapKind );
						continue;
					}

					if( NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(t_data.open_tutorial_kind, false) ||
						NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(t_data.close_tutorial_kind, true) )
					{
						continue;
					}


					CommonAchieve_Info data = new CommonAchieve_Info();
					data.BattleType = 2;
					data.DataIndex = DataIndex;
					data.MapKind = nMapKind;
					data.RewardIndex = list.Value.reward_type;
					data.RewardValueType = list.Value.reward_value_type;
					data.IsAchievement = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Is_Complete_Achieve(nMapKind, list.Value.reward_type, nMode );
					data.IsCompleteReward = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Is_Complete_Reward(nMapKind, list.Value.reward_type, nMode );
					data.IsCanReward = (data.IsAchievement == true && data.IsCompleteReward == false);
					float RewardValue = list.Value.reward_value;// 1000
					data.CurrValue = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Get_CurrAchiveValue(nMapKind, nMode, list.Value.reward_value_type );//아까 받은 던전보스 처치 횟수 - UI에서 현재 step에 설정한 값

					if( true == data.IsCanReward)
					{
						data.SortType = (int)E_SORT_TYPE.E_CAN_RECIEVE_ACHIEVEMENT;
						++Curr_Map_AchieveCompleteCnt;
					}
					else if( true == data.IsCompleteReward)
					{
						data.SortType = (int)E_SORT_TYPE.E_COMPLETE;
						++Curr_Map_AchieveCount;
					}
					else
					{ 
						float ProgressValue = data.CurrValue / (RewardValue <= 0 ? 1.0f : RewardValue); 
						if( ProgressValue >= 0.8f )
							data.SortType = (int)E_SORT_TYPE.E_SOON_ACHIEVEMENT;
						else
							data.SortType = (int)E_SORT_TYPE.E_NOT_COMPLETE;
					}
					m_listNormalAchieve_Info.Add(data);

					++DataIndex;
				}
	
				m_listNormalAchieve_Info.Sort(SortByType);
				
				return m_listNormalAchieve_Info;
			}

			/// <summary>
			/// Fills normal rows like Update_CustomUI, but looks up the reward row by map kind,
			/// reward type and BattleType. The title comes from the map info table, and the status
			/// text comes from the reward row's own language type.
			/// </summary>
			public void Update_NormalUI()
			{
				List<CommonAchieve_Info> CustomList = Get_List_NormalAchieve_Info();
				
				for( int i = 0; i < m_listNormalAchieve_UI.Count; ++i )
				{
					CommonAchieve_UI uiInfo = m_listNormalAchieve_UI[i];
					
					if( i >= CustomList.Count)
					{
						uiInfo.GameObj_Root.SetActive(false);
						continue;
					}
					
					CommonAchieve_Info data = CustomList[i];
					data.UIIndex = i;
					
					uiInfo.GameObj_Root.SetActive(true);
					uiInfo.Btn_Reward.data = data;
					NrTablePvpBattleReward table_Data = NrTSingleton<TablePvpBattleReward>.Instance.Get(data.MapKind, data.RewardIndex, data.BattleType);
					if( table_Data == null)
					{
						NDebug.LogError("NrTableUsemapControl is null - kind {0}", data.MapKind);
						continue;
					}

					#region Var 계산
						int langType = table_Data.reward_lang_id;
					  int		RewardValue = table_Data.reward_value;// 1000
					  int		CurrValue = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Get_CurrAchiveValue(data.MapKind, data.BattleType, data.RewardValueType);//아까 받은 던전보스 처치 횟수 - UI에서 현재 step에 설정한 값
					  int		RewardCash = table_Data.reward_cash; // 업적 보상 재화(Jade)
					  int		RewardExploit = table_Data.reward_exploit; // 업적 보상 재화(Jade)
					#endregion

					BaseTable.NrPvpMapInfo mapInfoData = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(data.MapKind);
					if( mapInfoData == null)
					{
						NDebug.LogWarning("NrPvpMapInfo is null - kind {0}", data.MapKind );
						continue;
					}

					#region 표시 갱신
						uiInfo.Label_Title.text = ValtaNix.NTextManager.Instance.GetText(mapInfoData.title_type, mapInfoData.title_idx);
						
						string KeyString = string.Empty;
						string FormString = string.Empty;
						{
									KeyString = ValtaNix.NTextManager.Instance.GetText(table_Data.reward_lang_type, langType );
									NrTSingleton<CTextParser>.Instance.ReplaceParam(ref FormString, KeyString, "param", RewardValue);//UI_01
									uiInfo.Label_Status.text = FormString;
						}
						
						string spriteName = (data.IsCompleteReward == true ? "Icon_Star" : "Icon_Star_Empty");
						uiInfo.Sprite_Star.spriteName = spriteName;
						
						if( uiInfo.GameObj_Effect != null )
							uiInfo.GameObj_Effect.SetActive( false );
						
						bool bIsExploit = RewardCash == 0 ? true : false;
						uiInfo.Sprite_Exploit.gameObject.SetActive(bIsExploit);
						uiInfo.Sprite_Cash.gameObject.SetActive(!bIsExploit);
						
						int RewardResultValue = bIsExploit ? RewardExploit : RewardCash;
						int RewardTextID = bIsExploit ? 2116 : 2117;
						uiInfo.Label_Reward.text = string.Format("{0}{1:N0}[-]", ValtaNix.NTextManager.Instance.GetText("interface", RewardTextID ), RewardResultValue);
						
						uiInfo.Label_Mount.text = string.Format("{0:N0}[-] / {1:N0}[-]", CurrValue, RewardValue);
						
						float progressValue = Mathf.Min( (float)CurrValue / (float)RewardValue, 1.0f );
						uiInfo.Slider_Achieve.value = progressValue;
						bool isSoonAchieve = (data.SortType == (int)E_SORT_TYPE.E_SOON_ACHIEVEMENT ? true : false);
						uiInfo.GameObj_Approch.SetActive(isSoonAchieve);
						uiInfo.Label_Max.gameObject.SetActive(data.IsCompleteReward);
						uiInfo.Trans_Max.gameObject.SetActive(data.IsCompleteReward);
						
						uiInfo.Btn_Reward.isEnabled = data.IsCanReward;
					#endregion
				}
				
				Grid_NormalAchieve.Reposition();
				ScrollView_NormalAchieve.ResetPosition();
			}

		#endregion

		#region 열기, 보상 받기 등록
			/// <summary>
			/// UIIndex must be a valid index into m_listCustomAchieve_UI. The row's info object is
			/// marked received and its button disabled, the rate label is set from the usemap
			/// counters, and the claimable count drops with a floor of 0. The row keeps its place
			/// until the next Update_CustomUI re-sorts.
			/// </summary>
			public void OnComplete_Usemap_Reward( int UIIndex)
			{
				NDebug.Log("UIIndex : {0}", UIIndex);
				CommonAchieve_UI uiData = m_listCustomAchieve_UI[UIIndex];

				CommonAchieve_Info data = (CommonAchieve_Info)uiData.Btn_Reward.data;
				data.IsCanReward = false;
				data.IsCompleteReward = true;
				uiData.Btn_Reward.data = data;
				uiData.Btn_Reward.isEnabled = false;
				uiData.Label_Max.gameObject.SetActive(true);
				++Curr_Usemap_AchieveCount;
				Set_Total_Achievement(Curr_Usemap_AchieveCount, Max_Usemap_AchieveCount );

				--Curr_Usemap_AchieveCompleteCnt;
				if( Curr_Usemap_AchieveCompleteCnt <= 0 )
					Curr_Usemap_AchieveCompleteCnt = 0;
				Set_UpdateAchieve( E_SelectType.E_CUSTOM, Curr_Usemap_AchieveCompleteCnt);

				ShowStarEffect(uiData);
			}

			/// <summary>
			/// Same steps as OnComplete_Usemap_Reward, applied to the normal row list and the map
			/// counters.
			/// </summary>
			public void OnComplete_Normal_Reward( int UIIndex)
			{
				NDebug.Log("UIIndex : {0}", UIIndex);
				CommonAchieve_UI uiData = m_listNormalAchieve_UI[UIIndex];
				
				CommonAchieve_Info data = (CommonAchieve_Info)uiData.Btn_Reward.data;
				data.IsCanReward = false;
				data.IsCompleteReward = true;
				uiData.Btn_Reward.data = data;
				uiData.Btn_Reward.isEnabled = false;
				uiData.Label_Max.gameObject.SetActive(true);
				++Curr_Map_AchieveCount;
				Set_Total_Achievement(Curr_Map_AchieveCount, Max_Map_AchieveCount );

				--Curr_Map_AchieveCompleteCnt;
				if( Curr_Map_AchieveCompleteCnt <= 0 )
					Curr_Map_AchieveCompleteCnt = 0;
				Set_UpdateAchieve( E_SelectType.E_NORMAL, Curr_Map_AchieveCompleteCnt);

				ShowStarEffect(uiData);
			}

			/// <summary>
			/// Looks up the stored claimable count for the tab. A type outside the switch keeps
			/// Count 0 and then fails in the dictionary lookup.
			/// </summary>
			public void Set_UpdateAchieve( E_SelectType E_type )
			{
				int Count = 0;
				switch( E_type )
				{
				case E_SelectType.E_CONTENTS:
					Count = Curr_Contents_AchieveCompleteCnt;
					break;
				case E_SelectType.E_CUSTOM:
					Count = Curr_Usemap_AchieveCompleteCnt;
					break;
				case E_SelectType.E_NORMAL:
					Count = Curr_Map_AchieveCompleteCnt;
					break;
				}

				Set_UpdateAchieve( E_type,  Count );

			}

			/// <summary>
			/// For example, 3 shows the badge with "3", while 0 hides it even though the text is
			/// set to "0".
			/// </summary>
			public void Set_UpdateAchieve( E_SelectType E_type, int a_nCount )
			{
				bool bIsCanReceiveReward = (a_nCount > 0 ? true : false);
				dic_MapCategory[E_type].Trans_UpdateAchieve.gameObject.SetActive(bIsCanReceiveReward);
				dic_MapCategory[E_type].Label_UpdateAchieve.text = string.Format("{0:N0}", a_nCount);
			}
		
			/// <summary>
			/// Creates the effect on first use and reuses it afterwards, switches the row's star to
			/// full, and places the effect with the same position rule as the ContentItem overload.
			/// If loading fails, the star is left unchanged.
			/// </summary>
			private void ShowStarEffect(CommonAchieve_UI uiInfo )
			{
				if( uiInfo.GameObj_Effect != null )
				{
					uiInfo.GameObj_Effect.SetActive( false );
				}
				else
				{ 
					string pathString = "Prefabs/Effects/eff_ui_questachievement";
				
					UnityEngine.Object objEffect = TsLoaderManager.Instance.Load_Object(pathString);
				
					if (null == objEffect)
					{
						return;
					}
					uiInfo.GameObj_Effect = UnityEngine.Object.Instantiate(objEffect) as GameObject;
					if( uiInfo.GameObj_Effect == null)
					{
						return ;
					}
				}

				uiInfo.Sprite_Star.spriteName = "Icon_Star";
				
				Vector3 p = uiInfo.Sprite_Star.transform.position;
				p.x = uiInfo.Sprite_Star.width * 0.5f;
				uiInfo.GameObj_Effect.transform.parent = uiInfo.Sprite_Star.transform;
				uiInfo.GameObj_Effect.transform.localPosition = p;
				uiInfo.GameObj_Effect.SetActive(true);

				AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_TASK_COMPLETE", AudioManager.ePlayType.OVERLAP );
			}

		#endregion
		/// <summary>
		/// Active_Category runs only when this tab's toggle is not already on. Otherwise the click
		/// is logged and no rebuild happens.
		/// </summary>
		private void OnClick_Custom()
		{
			if(dic_MapCategory[E_SelectType.E_CUSTOM].Toggle_Category.value == true)
			{// 중복클릭 방지
				NDebug.Log("중복클릭");
				return;
			}
			Active_Category((int)PvPAchievementDlg.E_SelectType.E_CUSTOM);
		}

		/// <summary>
		/// Same guard as OnClick_Custom, applied to the normal-battle tab.
		/// </summary>
		private void OnClick_NormalBattle()
		{
			if(dic_MapCategory[E_SelectType.E_NORMAL].Toggle_Category.value == true)
			{// 중복클릭 방지
				NDebug.Log("중복클릭");
				return;
			}
			Active_Category((int)PvPAchievementDlg.E_SelectType.E_NORMAL);
		}

		/// <summary>
		/// Same guard as OnClick_Custom, applied to the contents tab.
		/// </summary>
		private void OnClick_Contents()
		{
			if( dic_MapCategory[E_SelectType.E_CONTENTS].Toggle_Category.value == true)
			{// 중복클릭 방지
				NDebug.Log("중복클릭");
				return;
			}
			
			Active_Category((int)PvPAchievementDlg.E_SelectType.E_CONTENTS);
		}
	}
