/*
 * Shows the daily achievement list for either the siege tab or the PvP tab, with an overall
 * completion percentage and one reward row per achievement kind. Controls are bound once,
 * SetControl loads the row prefab, and Open picks a tab from the current scene. Toggling a tab
 * stores the selection and calls SetData, which sorts the kinds into buckets and fills rows that
 * are created on demand and reused by index. Each row's reward button carries its kind, and
 * OnClickRewardGet checks it locally before sending a completion request packet.
 */
using ValtaNix;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DayAchievementDlg : UIForm
{
	/// <summary>
	/// Snapshot of one achievement kind, taken while sorting, that decides which display bucket the
	/// kind goes into and where it sits within that bucket.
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
	/// Cached references to the widgets inside one instantiated row prefab, bound once in
	/// AddContents so later refreshes only set values.
	/// </summary>
	public class ContentItem
	{
		public GameObject _go;

		public UILabel _labelTitle;

		public UILabel _labelStatus;

		public UILabel _labelMax;

		public UISlider _sliderProgressBar;

		public UILabel _labelMount;

		public GameObject _goApproach;

		public UIButtonEx _btnRewardGet;

		public UISprite _sprCash;

		public UILabel _labelRewardCash;

		public UISprite _maxBg;
	}

	/// <summary>
	/// Cast to byte and passed to IsMatchType, so the numeric values 1 and 2 are what the table
	/// lookup compares against.
	/// </summary>
	public enum eSelectType
	{
		SIEGE_MODE = 1,
		PVP_MODE
	}

	private const string UI_NAME = "DayAchievement";

	private const string UI_CONTENT = "DayAchievementContent_New";

	/// <summary>
	/// Display buckets filled by SetData when isSort is true. Rows are laid out in the order
	/// completed, coming soon, not yet, all completed, last. A refresh without sorting reuses
	/// whatever these lists already hold.
	/// </summary>
	private List<OrderInfo> commingsoonList = new List<OrderInfo>();

	private List<OrderInfo> notyetList = new List<OrderInfo>();

	private List<OrderInfo> completedList = new List<OrderInfo>();

	private List<OrderInfo> allCompletedList = new List<OrderInfo>();

	private List<OrderInfo> lastList = new List<OrderInfo>();

	private Object _prefab;

	private UILabel _labelCompleteRate;

	private UIScrollView _scrollView;

	private UIGrid _grid;

	private UIToggle _toggleSiegeMode;

	private UIToggle _togglePvPMode;

	private GameObject _goSiegeModeAvailable;

	private GameObject _goPvPModeAvailable;

	private UIButton _buttonClose;

	/// <summary>
	/// Row items keyed by a 0-based display position rather than by achievement kind, so a row
	/// shows whatever kind lands at that position on each refresh.
	/// </summary>
	private Dictionary<int, ContentItem> _contentItemList = new Dictionary<int, ContentItem>();

	private GameObject _goSiegeIfNoCondition;

	private GameObject _goPvPIfNoCondition;

	private UILabel _labelSigeIfNoCondition;

	private UILabel _labelPvPIfNoCondition;

	private eSelectType _selectType = eSelectType.PVP_MODE;

	/// <summary>
	/// Shared scratch buffers reused by every format call, so each use resets Length to 0 before
	/// appending.
	/// </summary>
	private StringBuilder _sbTemp = new StringBuilder();

	private Color _colorTemp = default(Color);

	/// <summary>
	/// The grid's existing children are hidden so that only rows instantiated by AddContents are
	/// visible. Each tab's Available and IfNoCondition children start out hidden.
	/// </summary>
	public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref _labelCompleteRate, "Label_CompleteRate");
		BindControl(UIObject.transform, ref _scrollView, "DragPanel_New");
		BindControl(UIObject.transform, ref _grid, "DayAchievementGrid");
		int childCount = _grid.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform child = _grid.transform.GetChild(i);
			if (!(null == child))
			{
				child.gameObject.SetActive(false);
			}
		}
		BindControl(UIObject.transform, ref _toggleSiegeMode, "Checkbox_CastleMode");
		if (null != _toggleSiegeMode)
		{
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(_toggleSiegeMode.transform, "Available");
			if (null != childNoRecursive)
			{
				_goSiegeModeAvailable = childNoRecursive.gameObject;
				_goSiegeModeAvailable.SetActive(false);
			}
			Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(_toggleSiegeMode.transform, "IfNoCondition");
			if (null != childNoRecursive2)
			{
				_goSiegeIfNoCondition = childNoRecursive2.gameObject;
				_goSiegeIfNoCondition.gameObject.SetActive(false);
				BindControl(_goSiegeIfNoCondition.transform, ref _labelSigeIfNoCondition, "Label_Page");
			}
		}
		BindControl(UIObject.transform, ref _togglePvPMode, "Checkbox_PvpMode");
		if (null != _togglePvPMode)
		{
			Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(_togglePvPMode.transform, "Available");
			if (null != childNoRecursive3)
			{
				_goPvPModeAvailable = childNoRecursive3.gameObject;
				_goPvPModeAvailable.SetActive(false);
			}
			Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(_togglePvPMode.transform, "IfNoCondition");
			if (null != childNoRecursive4)
			{
				_goPvPIfNoCondition = childNoRecursive4.gameObject;
				_goPvPIfNoCondition.gameObject.SetActive(false);
				BindControl(_goPvPIfNoCondition.transform, ref _labelPvPIfNoCondition, "Label_Page");
			}
		}
		Transform childNoRecursive5 = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		if (null != childNoRecursive5)
		{
			BindControl(childNoRecursive5, ref _buttonClose, "CloseButton");
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(_toggleSiegeMode, OnCheckSiegeMode);
		BindEvent(_togglePvPMode, OnCheckPvPMode);
		BindEvent(_buttonClose, OnClickClose);
	}

	public override void Init()
	{
	}

	/// <summary>
	/// Loads the row prefab without instantiating it. AddContents clones _prefab, so this has to
	/// run before any row is requested. Clearing the dictionary drops old entries so rows are
	/// rebuilt from index 0.
	/// </summary>
	public override void SetControl()
	{
		string pathFileName = $"Interface/{UI_CONTENT}";
		_prefab = Load_Non_Instantiate(pathFileName, "UI Root (2D)");
		_contentItemList.Clear();
	}

	/// <summary>
	/// Setting a toggle's value is expected to raise its bound handler, which then runs SetData. In
	/// any scene other than field or PvP, neither toggle is forced on here.
	/// </summary>
	public override void Open()
	{
		base.Open();
		if (Scene.CurScene == Scene.Type.FIELD)
		{
			_toggleSiegeMode.value = true;
		}
		else if (Scene.CurScene == Scene.Type.PVP)
		{
			_togglePvPMode.value = true;
		}
		if (_toggleSiegeMode.value)
		{
			// activeDay is fixed to true, so the siege no-condition panel is always hidden. Its
			// label is still filled by substituting text 179 into the "param" slot of template
			// 147.
			bool activeDay = true;
			_goSiegeIfNoCondition.SetActive(!activeDay ? true : false);
			string text = NTextManager.Instance.GetText("PvP", "179");
			string text2 = NTextManager.Instance.GetText("PvP", "147");
			string msg = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, text2, "param", text);
			_labelSigeIfNoCondition.text = msg;
			_goPvPIfNoCondition.SetActive(value: false);
		}
		// The PvP no-condition panel stays visible until CPvPAchievementBasic reports that all
		// basic achievements are complete.
		if (_togglePvPMode.value)
		{
			bool isAllComplete = true;
			isAllComplete = NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete();
			_goPvPIfNoCondition.SetActive(!isAllComplete);
			string text3 = NTextManager.Instance.GetText("PvP", "180");
			string text4 = NTextManager.Instance.GetText("PvP", "147");
			string msg2 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg2, text4, "param", text3);
			_labelPvPIfNoCondition.text = msg2;
			_goSiegeIfNoCondition.SetActive(value: false);
		}
	}

	/// <summary>
	/// Returns the row at a display position, creating it first if needed, so SetData can ask for
	/// any index in increasing order without checking.
	/// </summary>
	private ContentItem GetContents(int index)
	{
		if (!_contentItemList.ContainsKey(index))
		{
			AddContents(index);
		}
		return _contentItemList[index];
	}

	private void AddContents(int index)
	{
		if (!_contentItemList.ContainsKey(index))
		{
			// If the clone is not a GameObject, no entry is added, and the dictionary indexer in
			// GetContents will then throw.
			GameObject gameObject = Object.Instantiate(_prefab) as GameObject;
			if (null != gameObject)
			{
				gameObject.transform.parent = _grid.transform;
				gameObject.transform.localScale = _grid.transform.localScale;
				// The name is 1-based and zero-padded to two digits, so index 0 becomes
				// "DayAchievementContent_New01".
				gameObject.name = $"{UI_CONTENT}{index + 1:D2}";
				gameObject.SetActive(true);
				ContentItem contentItem = new ContentItem();
				contentItem._go = gameObject;
				BindControl(gameObject.transform, ref contentItem._labelTitle, "Label_Title");
				BindControl(gameObject.transform, ref contentItem._labelStatus, "Label_Status");
				BindControl(gameObject.transform, ref contentItem._labelMax, "Label_Max");
				Transform childNoRecursive = NkUtil.GetChildNoRecursive(gameObject.transform, "Gauge");
				if (null != childNoRecursive)
				{
					BindControl(childNoRecursive, ref contentItem._sliderProgressBar, "ProgressBar");
					BindControl(childNoRecursive, ref contentItem._labelMount, "Label_Mount");
				}
				Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(gameObject.transform, "TextBox_Approach");
				if (null != childNoRecursive2)
				{
					contentItem._goApproach = childNoRecursive2.gameObject;
				}
				BindControl(gameObject.transform, ref contentItem._btnRewardGet, "RewardGet_Button");
				if (null != contentItem._btnRewardGet)
				{
					BindControl(contentItem._btnRewardGet.transform, ref contentItem._sprCash, "Sprite (jade)");
					BindControl(contentItem._btnRewardGet.transform, ref contentItem._labelRewardCash, "Label_RewardCash");
				}
				BindControl(gameObject.transform, ref contentItem._maxBg, "Sprite_MaxBg");
				// The same handler is shared by every row. It tells rows apart through the
				// button's data, which SetDataItem sets to the kind.
				BindEvent(contentItem._btnRewardGet, OnClickRewardGet);
				_contentItemList.Add(index, contentItem);
			}
		}
	}

	/// <summary>
	/// Runs the local checks the request needs before sending it. Kinds above 1000 also require
	/// every basic PvP achievement to be complete. There must be a next-step entry for the current
	/// step plus one at this palace level, and its required Param must not exceed the player's
	/// progress.
	/// </summary>
	private void OnClickRewardGet()
	{
		UIButtonEx current = UIButtonEx.current;
		if (current.data == null)
		{
			return;
		}
		int num = (int)current.data;
		if (1000 < num)
		{
			if (!NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete())
			{
				return;
			}
		}
		int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		byte step = NrTSingleton<CDayAchievement>.Instance.GetStep(num);
		// When the kind is already at its last step there is no entry for step+1, so the click
		// does nothing.
		NrDayAchievementInfo nrDayAchievementInfo = NrTSingleton<TableDayAchievementInfo>.Instance.Get(num, (byte)(step + 1), palaceLevel);
		if (nrDayAchievementInfo == null)
		{
			return;
		}
		if ((long)nrDayAchievementInfo.Param > (long)NrTSingleton<CDayAchievement>.Instance.GetParam(num))
		{
			return;
		}
		if (0 < nrDayAchievementInfo.Reward_Gold)
		{
			int reward_Gold = nrDayAchievementInfo.Reward_Gold;
			int rice = NrTSingleton<CTerritory>.Instance.GetRice();
			int maxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RICE);
			// This is the amount by which the gold reward would overflow rice storage. For
			// example, with max 1000, rice 900 and a reward of 300, the reward is 200 over
			// capacity, so system message 4 shows "200" and no request is sent.
			int num2 = reward_Gold - (maxResource - rice);
			if (rice + reward_Gold > maxResource)
			{
				string strData = string.Format("{0:N0}", num2);
				GlobalFunc.SetSystemMessage(4, string.Empty, strData);
				return;
			}
		}
		// Only the kind is sent. The step being claimed is not part of the request.
		GS_DAY_ACHIEVEMENT_COMPLETE_REQ gS_DAY_ACHIEVEMENT_COMPLETE_REQ = new GS_DAY_ACHIEVEMENT_COMPLETE_REQ();
		gS_DAY_ACHIEVEMENT_COMPLETE_REQ.Kind = num;
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_DAY_ACHIEVEMENT_COMPLETE_REQ, gS_DAY_ACHIEVEMENT_COMPLETE_REQ);
	}

	/// <summary>
	/// Reacts only when the toggle turns on, since the paired toggle turning off also raises its
	/// own handler. This repeats the siege branch of Open and then rebuilds the list with sorting.
	/// </summary>
	private void OnCheckSiegeMode()
	{
		bool value = UIToggle.current.value;
		if (value)
		{
			_selectType = eSelectType.SIEGE_MODE;
			bool activeDay = true;
			_goSiegeIfNoCondition.SetActive(!activeDay ? true : false);
			string text = NTextManager.Instance.GetText("PvP", "179");
			string text2 = NTextManager.Instance.GetText("PvP", "147");
			string msg = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, text2, "param", text);
			_labelSigeIfNoCondition.text = msg;
			_goPvPIfNoCondition.SetActive(value: false);
			SetData(isSort: true);
		}
	}

	/// <summary>
	/// PvP counterpart of OnCheckSiegeMode. It shows the no-condition panel while basic PvP
	/// achievements are incomplete, then re-sorts and refills the list.
	/// </summary>
	private void OnCheckPvPMode()
	{
		bool value = UIToggle.current.value;
		if (value)
		{
			_selectType = eSelectType.PVP_MODE;
			bool isAllComplete = true;
			isAllComplete = NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete();
			_goPvPIfNoCondition.SetActive(!isAllComplete);
			string text = NTextManager.Instance.GetText("PvP", "180");
			string text2 = NTextManager.Instance.GetText("PvP", "147");
			string msg = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, text2, "param", text);
			_labelPvPIfNoCondition.text = msg;
			_goSiegeIfNoCondition.SetActive(value: false);
			SetData(isSort: true);
		}
	}

	private void OnClickClose()
	{
		UIFormManager.Instance.CloseUIForm<DayAchievementDlg>(UI_NAME);
	}

	/// <summary>
	/// Recomputes the overall percentage and optionally rebuilds the buckets, then fills rows in
	/// bucket order. Rows left over from an earlier, longer list are hidden.
	/// </summary>
	public void SetData(bool isSort)
	{
		int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		Dictionary<int, Dictionary<int, Dictionary<byte, NrDayAchievementInfo>>> list = NrTSingleton<TableDayAchievementInfo>.Instance.GetList();
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		// The percentage loop does not filter by the selected tab, so it covers every kind that
		// passes the palace-level and siege checks.
		Dictionary<int, Dictionary<int, Dictionary<byte, NrDayAchievementInfo>>>.KeyCollection.Enumerator enumerator = list.Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			int current = enumerator.Current;
			byte step = NrTSingleton<CDayAchievement>.Instance.GetStep(current);
			NrDayAchievementInfo nrDayAchievementInfo = NrTSingleton<TableDayAchievementInfo>.Instance.Get(current, (byte)(step + 1), palaceLevel);
			// A kind is skipped when its next-step entry is tied to a specific palace level
			// (nonzero) other than the current one.
			if (nrDayAchievementInfo != null && 0 < nrDayAchievementInfo.Palace_Level && palaceLevel != nrDayAchievementInfo.Palace_Level)
			{
				continue;
			}
			// Kinds of 1000 or below count only when IsAchievementSiege accepts them. Kinds above
			// 1000 are not subject to this check.
			if (1000 >= current && !NrTSingleton<CDayAchievement>.Instance.IsAchievementSiege(current))
			{
				continue;
			}
			num2 += step;
			num += NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(current, palaceLevel);
		}
		// Steps taken over total steps, truncated toward zero. For example, 3 of 8 gives 37.5,
		// which becomes 37, and the label reads "37%[-] (3/8)".
		num3 = (int)((float)num2 / (float)num * 100f);
		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("{0:N0}%[-] ({1:N0}/{2:N0})", num3, num2, num);
		_labelCompleteRate.text = _sbTemp.ToString();
		if (isSort)
		{
			commingsoonList.Clear();
			notyetList.Clear();
			completedList.Clear();
			allCompletedList.Clear();
			lastList.Clear();
			Dictionary<int, Dictionary<int, Dictionary<byte, NrDayAchievementInfo>>>.KeyCollection.Enumerator enumerator2 = NrTSingleton<TableDayAchievementInfo>.Instance.GetList().Keys.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				int current2 = enumerator2.Current;
				// Unlike the percentage loop, this loop keeps only kinds that match the selected
				// tab at this palace level.
				if (!NrTSingleton<TableDayAchievementInfo>.Instance.IsMatchType(current2, (byte)_selectType, palaceLevel))
				{
					continue;
				}
				byte step2 = NrTSingleton<CDayAchievement>.Instance.GetStep(current2);
				// The next-step lookup and palace check only apply below the max step. A maxed
				// kind is kept even though it has no next entry, so it can still show as a max
				// row.
				if (step2 < NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(current2, palaceLevel))
				{
					NrDayAchievementInfo nrDayAchievementInfo2 = NrTSingleton<TableDayAchievementInfo>.Instance.Get(current2, (byte)(step2 + 1), palaceLevel);
					if (nrDayAchievementInfo2 == null)
					{
						continue;
					}
					if (0 < nrDayAchievementInfo2.Palace_Level && palaceLevel != nrDayAchievementInfo2.Palace_Level)
					{
						continue;
					}
				}
				if (1000 >= current2 && !NrTSingleton<CDayAchievement>.Instance.IsAchievementSiege(current2))
				{
					continue;
				}
				OrderInfo orderInfo = new OrderInfo();
				orderInfo.kind = current2;
				orderInfo.isComingSoon = NrTSingleton<CDayAchievement>.Instance.IsComingSoon(current2);
				orderInfo.rate = NrTSingleton<CDayAchievement>.Instance.GetStepRate(current2);
				orderInfo.order = NrTSingleton<CDayAchievement>.Instance.GetOrder(current2);
				orderInfo.isAllComplete = NrTSingleton<CDayAchievement>.Instance.IsAllComplete(current2);
				// Kinds 5 and 1005 always go to the last bucket, whatever their progress. For the
				// rest, the first test that matches wins: rate of 1 or more, then coming soon,
				// then all complete, otherwise not yet.
				if (current2 == 5 || current2 == 1005)
				{
					lastList.Add(orderInfo);
				}
				else if (1f <= orderInfo.rate)
				{
					completedList.Add(orderInfo);
				}
				else if (orderInfo.isComingSoon)
				{
					commingsoonList.Add(orderInfo);
				}
				else if (orderInfo.isAllComplete)
				{
					allCompletedList.Add(orderInfo);
				}
				else
				{
					notyetList.Add(orderInfo);
				}
			}
			// Every bucket except not-yet is sorted by ascending order. Not-yet puts the highest
			// step rate first.
			completedList.Sort(SortByOrder);
			commingsoonList.Sort(SortByOrder);
			notyetList.Sort(SortByRate);
			allCompletedList.Sort(SortByOrder);
			lastList.Sort(SortByOrder);
		}
		// num4 is the running display position across all buckets, so each bucket continues right
		// after the previous one in the grid.
		int num4 = 0;
		List<OrderInfo>.Enumerator enumerator3 = completedList.GetEnumerator();
		while (enumerator3.MoveNext())
		{
			OrderInfo current3 = enumerator3.Current;
			ContentItem contents = GetContents(num4);
			SetDataItem(contents, current3.kind);
			num4++;
		}
		List<OrderInfo>.Enumerator enumerator4 = commingsoonList.GetEnumerator();
		while (enumerator4.MoveNext())
		{
			OrderInfo current4 = enumerator4.Current;
			ContentItem contents2 = GetContents(num4);
			SetDataItem(contents2, current4.kind, isComminSoon: false);
			num4++;
		}
		List<OrderInfo>.Enumerator enumerator5 = notyetList.GetEnumerator();
		while (enumerator5.MoveNext())
		{
			OrderInfo current5 = enumerator5.Current;
			ContentItem contents3 = GetContents(num4);
			SetDataItem(contents3, current5.kind);
			num4++;
		}
		List<OrderInfo>.Enumerator enumerator6 = allCompletedList.GetEnumerator();
		while (enumerator6.MoveNext())
		{
			OrderInfo current6 = enumerator6.Current;
			ContentItem contents4 = GetContents(num4);
			SetDataItem(contents4, current6.kind);
			num4++;
		}
		List<OrderInfo>.Enumerator enumerator7 = lastList.GetEnumerator();
		while (enumerator7.MoveNext())
		{
			OrderInfo current7 = enumerator7.Current;
			ContentItem contents5 = GetContents(num4);
			SetDataItem(contents5, current7.kind);
			num4++;
		}
		// Rows at positions past the last filled one are hidden, not destroyed, so a later longer
		// list can reuse them.
		for (int i = num4; i < _contentItemList.Count; i++)
		{
			_contentItemList[i]._go.SetActive(false);
		}
		// The grid is repositioned after rows are shown or hidden so the layout closes the gaps,
		// and the scroll view is reset to its start.
		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	/// <summary>
	/// Fills one row for a kind. The stored step is clamped to the table's max step. Rewards,
	/// status, progress and the button reflect the next step, or the current step when there is no
	/// next entry.
	/// </summary>
	private void SetDataItem(ContentItem item, int kind, bool isComminSoon = false)
	{
		item._go.SetActive(value: true);
		item._labelTitle.text = NrTSingleton<CDayAchievement>.Instance.GetTitle(kind);
		int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		CDayAchievementInfo cDayAchievementInfo = NrTSingleton<CDayAchievement>.Instance.Get(kind);
		// An untracked kind counts as step 0.
		byte b = (cDayAchievementInfo != null) ? cDayAchievementInfo.Step : ((byte)0);
		if (b > (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel))
		{
			b = (byte)NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel);
		}
		NrDayAchievementInfo nrDayAchievementInfo = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, b, palaceLevel);
		// When step+1 has no entry, the current step's entry is used instead, so the Status_Text
		// read below works for maxed kinds too. If both lookups miss, that read throws.
		NrDayAchievementInfo nrDayAchievementInfo2 = NrTSingleton<TableDayAchievementInfo>.Instance.Get(kind, (byte)(b + 1), palaceLevel);
		if (nrDayAchievementInfo2 == null)
		{
			nrDayAchievementInfo2 = nrDayAchievementInfo;
		}
		// Each reward amount is zeroed at max step, so a maxed row shows no reward even if the
		// fallback entry defines one.
		int num = (b < NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel)) ? nrDayAchievementInfo2.Reward_Cash : 0;
		int num2 = (b < NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel)) ? nrDayAchievementInfo2.Reward_Exploit : 0;
		int num3 = (b < NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel)) ? nrDayAchievementInfo2.Reward_Gold : 0;
		long num4 = (b < NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel)) ? nrDayAchievementInfo2.Reward_TimeSubtract : 0;
		// flag means "below max step". It shows the status, gauge and reward widgets, and its
		// inverse shows the max label and background.
		bool flag = b < NrTSingleton<TableDayAchievementInfo>.Instance.GetMaxStep(kind, palaceLevel);
		string empty = string.Empty;
		// "[-]" closes an NGUI color block. Kinds 5 and 1005 use the template without
		// substitution. The others put the required Param, with digit grouping, into the "param"
		// slot.
		if (!string.IsNullOrEmpty(nrDayAchievementInfo2.Status_Text))
		{
			if (kind == 5 || kind == 1005)
			{
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, nrDayAchievementInfo2.Status_Text);
			}
			else
			{
				_sbTemp.Length = 0;
				_sbTemp.AppendFormat("{0:N0}[-]", nrDayAchievementInfo2.Param);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, nrDayAchievementInfo2.Status_Text, "param", _sbTemp.ToString());
			}
		}
		item._labelStatus.gameObject.SetActive(flag);
		item._labelStatus.text = empty;
		// Shown as progress over goal, for example "3[-] / 5[-]". The same two values decide below
		// whether the reward button is enabled.
		int param = NrTSingleton<CDayAchievement>.Instance.GetParam(kind);
		int maxMount = NrTSingleton<CDayAchievement>.Instance.GetMaxMount(kind);
		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("{0:N0}[-] / {1:N0}[-]", param, maxMount);
		item._labelMount.gameObject.SetActive(flag);
		item._labelMount.text = _sbTemp.ToString();
		item._sliderProgressBar.gameObject.SetActive(flag);
		item._sliderProgressBar.alpha = 1f;
		item._sliderProgressBar.value = NrTSingleton<CDayAchievement>.Instance.GetStepRate(kind);
		item._sprCash.gameObject.SetActive(flag);
		// Defaults to "0". Each later positive reward overwrites the text, color and icon, so when
		// several are positive the last one checked (time subtract) is what shows.
		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("0");
		if (0 < num)
		{
			_sbTemp.Length = 0;
			_sbTemp.AppendFormat("{0:N0}[-]", num);
			_colorTemp = item._labelRewardCash.color;
			_colorTemp.r = 0.27450982f;
			_colorTemp.g = 0.69803923f;
			_colorTemp.b = 0.46666667f;
			item._sprCash.spriteName = "Icon_Jade";
		}
		if (0 < num2)
		{
			_sbTemp.Length = 0;
			_sbTemp.AppendFormat("{0:N0}[-]", num2);
			_colorTemp = item._labelRewardCash.color;
			_colorTemp.r = 1f;
			_colorTemp.g = 0.9372549f;
			_colorTemp.b = 0.85490197f;
			item._sprCash.spriteName = "Icon_Score_PVP";
		}
		if (0 < num3)
		{
			_sbTemp.Length = 0;
			_sbTemp.AppendFormat("{0:N0}[-]", num3);
			_colorTemp = item._labelRewardCash.color;
			_colorTemp.r = 1f;
			_colorTemp.g = 0.68235296f;
			_colorTemp.b = 0f;
			item._sprCash.spriteName = "Icon_Rice";
		}
		if (0 < num4)
		{
			_sbTemp.Length = 0;
			_sbTemp.AppendFormat("{0:N0}[-]", PublicMethod.ConvertTimeShortString((int)num4, b_HasSeconds: false));
			_colorTemp = item._labelRewardCash.color;
			_colorTemp.r = 1f;
			_colorTemp.g = 0.9372549f;
			_colorTemp.b = 0.85490197f;
			item._sprCash.spriteName = "Icon_TimeSubtract";
		}
		// _colorTemp is a field, so when no reward is positive the label keeps whatever color was
		// last assigned to it, possibly from a different row.
		item._labelRewardCash.color = _colorTemp;
		item._labelRewardCash.text = _sbTemp.ToString();
		item._labelRewardCash.gameObject.SetActive(flag);
		item._goApproach.SetActive(isComminSoon);
		item._labelMax.gameObject.SetActive(!flag);
		item._maxBg.gameObject.SetActive(!flag);
		// Boxed int that OnClickRewardGet unboxes to find which kind was clicked.
		item._btnRewardGet.data = kind;
		// The button is enabled only below max step with progress at or above the goal.
		// OnClickRewardGet still repeats its own table-based check.
		bool flag2 = (maxMount <= param) ? true : false;
		if (flag && flag2)
		{
			item._btnRewardGet.isEnabled = true;
		}
		else
		{
			item._btnRewardGet.isEnabled = false;
		}
	}

	/// <summary>
	/// Ascending by order. Equal orders compare as 0, and List.Sort is not stable, so ties may come
	/// out in any order.
	/// </summary>
	private int SortByOrder(OrderInfo info1, OrderInfo info2)
	{
		if (info1.order < info2.order)
		{
			return -1;
		}
		if (info1.order == info2.order)
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Descending by rate, and ascending by order when rates are exactly equal. For example, rates
	/// 0.8 and 0.5 put the 0.8 item first.
	/// </summary>
	private int SortByRate(OrderInfo info1, OrderInfo info2)
	{
		if (info1.rate > info2.rate)
		{
			return -1;
		}
		if (info1.rate == info2.rate && info1.order < info2.order)
		{
			return -1;
		}
		if (info1.rate == info2.rate && info1.order == info2.order)
		{
			return 0;
		}
		return 1;
	}
}
