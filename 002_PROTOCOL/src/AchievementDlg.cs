/*
 * Builds and refreshes an achievement list window. SetControl binds one pre-made row per table
 * entry and wires each reward button and the close button to scene event objects. SetData then
 * computes the overall completion label and fills the rows. When asked to sort, it splits
 * achievement kinds into completed, coming-soon, in-progress and all-complete lists, sorts each,
 * and renders them in that order; without sorting it re-renders from the lists kept from the last
 * sorted call. SetDataItem fills one row from CAchievement and TableAchievementInfo data, and
 * ShowStarEffect plays a star effect on the row whose kind matches the requested target.
 * SetControl must run before SetData, because SetData reads the bound rows and labels.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AchievementDlg : UIForm 
{
	#region variables
	/// <summary>
	/// Form name passed to PrefabControlSettings when the AchievementGrid prefab is unloaded and
	/// reloaded.
	/// </summary>
	private const string		UI_NAME = "QuestAchievement_New2";

	private UILabel				_labelCompleteRate;
	private UIScrollView		_scrollView;
	private UIGrid				_grid;

	/// <summary>
	/// Stays false until the first SetData call finishes; later sorted calls use it to reset the
	/// scroll view, while the first call leaves the scroll view as it is.
	/// </summary>
	private bool				_isOpened = false;

	/// <summary>
	/// Sorting key for one achievement kind, captured when SetData sorts: rate is the step
	/// progress, where 1.0 or more counts as completed, and order is the ascending sort position.
	/// </summary>
	public class OrderInfo
	{
		public int		kind;
		public bool		isComingSoon;
		public float	rate;
		public int		order;
		public bool		isAllComplete;
	}

	/// <summary>
	/// Kept between SetData calls, so a call with isSort false re-renders rows in the order from
	/// the last sorted call; all four lists are empty until the first sorted call.
	/// </summary>
	private List<OrderInfo>		comingsoonList		= new List<OrderInfo>();
	private List<OrderInfo>		notyetList			= new List<OrderInfo>();
	private List<OrderInfo>		completedList		= new List<OrderInfo>();
	private List<OrderInfo>		allCompletedList	= new List<OrderInfo>();

	/// <summary>
	/// Widgets of one prebuilt grid row, bound once in SetControl; _sprSpriteList always holds five
	/// entries, one per star slot, and _goEffectPrefab is the row's star effect, created on first
	/// use.
	/// </summary>
	public class ContentItem
	{
		public GameObject		_go;
		public UILabel 			_labelTitle;
		public List<UISprite> 	_sprSpriteList = new List<UISprite>();
		public UILabel 			_labelStatus;
		public UILabel			_labelMount;
		public UISlider			_sliderProgressBar;
		public UISprite			_sprCash;
		public UILabel			_labelRewardCash;
		public GameObject		_goApproach;
		public UILabel			_labelMax;
		public UIButtonEx		_btnRewardGet;
		public GameObject		_goEffectPrefab;
	}

	/// <summary>
	/// Rows in the order their Content names were found; the list may be shorter than the
	/// achievement table when a row object is missing.
	/// </summary>
	private List<ContentItem>	_contentItemList = new List<ContentItem>();
	#endregion

	#region Override Methods
	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
	}

	/// <summary>
	/// Needs the scene objects UIEventAchievement and UIEventCommon and the row objects under the
	/// grid; rows are looked up as Content01, Content02 and so on, up to the table's entry count.
	/// </summary>
	public override void SetControl()
	{
		GameObject goEventScene = GameObject.Find("UIEventAchievement");
		// The first MonoBehaviour on the event object; reward buttons without a UIButtonMessage
		// call its OnClickRewardGet.
		MonoBehaviour eventHndlr = goEventScene.GetComponent<MonoBehaviour>();

		NrTSingleton<PrefabControlSettings>.Instance.UnLoad( UI_NAME, "AchievementGrid");	// GUIBask 에서 캐쉬로 가지고 있어 언로드만 해주고 다시 로드함.
		NrTSingleton<PrefabControlSettings>.Instance.Load( UI_NAME, "AchievementGrid", string.Empty, true );

		this.BindControl(UIObject.transform, ref _labelCompleteRate, "Label_CompleteRate");
		this.BindControl(UIObject.transform, ref _scrollView, "DragPanel_New");
		this.BindControl(UIObject.transform, ref _grid, "AchievementGrid");

		_contentItemList.Clear();
		// A missing row name is skipped rather than treated as fatal, so later rows still bind;
		// each row is still placed by its name number i, so a skipped name leaves a gap in the
		// layout.
		for(int i=1; i<=NrTSingleton<TableAchievementInfo>.Instance.GetList().Count; ++i)
		{
			string name = string.Format("Content{0:D2}", i);
			Transform child = NkUtil.GetChildNoRecursive(_grid.transform, name);
			if(null == child)
			{
				continue;
			}

			ContentItem item = new ContentItem();
			item._go = child.gameObject;

			// Rows are stacked at -cellHeight*(i-1), e.g. the third row sits at -2*cellHeight.
			float gridy = -_grid.cellHeight * (float)(i-1);
			Vector3 vec = item._go.transform.localPosition;
			vec.y = gridy;
			item._go.transform.localPosition = vec;

			this.BindControl(child, ref item._labelTitle, "Label_Title");
			Transform star = NkUtil.GetChildNoRecursive(child, "Star");
			Transform starGrid = NkUtil.GetChildNoRecursive(star, "Grid");
			item._sprSpriteList.Clear();
			// Star sprites are named Sprite_1 to Sprite_5 under Star/Grid; SetDataItem indexes
			// this list 0 to 4.
			for(int j=1; j<=5; ++j)
			{
				UISprite spr = null;
				string starName = string.Format("Sprite_{0}", j);
				this.BindControl(starGrid, ref spr, starName);
				item._sprSpriteList.Add(spr);
			}
			this.BindControl(child, ref item._labelStatus, "Label_Status");
			Transform gauge = NkUtil.GetChildNoRecursive(child, "Gauge");
			this.BindControl(gauge, ref item._labelMount, "Label_Mount");
			this.BindControl(gauge, ref item._sliderProgressBar, "ProgressBar");
			this.BindControl(child, ref item._sprCash, "Sprite (jade)");
			this.BindControl(child, ref item._labelRewardCash, "Label_RewardCash");
			Transform approach = NkUtil.GetChildNoRecursive(child, "TextBox_Approach");
			item._goApproach = approach.gameObject;
			this.BindControl(child, ref item._labelMax, "Label_Max");
			this.BindControl(child, ref item._btnRewardGet, "RewardGet_Button");

			// Buttons carrying a UIButtonMessage send their message to the event object; plain
			// buttons get an onClick delegate instead.
			UIButtonMessage msg = item._btnRewardGet.GetComponent<UIButtonMessage>();
			if( null != msg )
			{
				msg.target = GameObject.Find("UIEventAchievement");
			}
			else
			{
				(item._btnRewardGet as UIButton).onClick.Add(new EventDelegate(eventHndlr, "OnClickRewardGet"));
			}

			_contentItemList.Add(item);
		}

		GameObject goCloseScene = GameObject.Find("UIEventCommon");
		MonoBehaviour closeEventHandlr = goCloseScene.GetComponent<MonoBehaviour>();

		// The close button under Win calls OnClickClose on the first MonoBehaviour of
		// UIEventCommon.
		Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		UIButton btnClose = null;
		this.BindControl(win, ref btnClose, "CloseButton");
		btnClose.onClick.Add(new EventDelegate(closeEventHandlr, "OnClickClose"));
	}

	public override void Update()
	{
	}

	public override void Open()
	{
		base.Open();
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
	#endregion

	#region Public Methods
	/// <summary>
	/// Recomputes the completion label on every call; isSort decides whether the four order lists
	/// are rebuilt. targetKind picks the row that plays the star effect, and the default 0 plays it
	/// only for an achievement of kind 0.
	/// </summary>
	public void SetData(bool isSort, int targetKind = 0)
	{
		var list = NrTSingleton<TableAchievementInfo>.Instance.GetList();

		// 별의 갯수를 따져 획득 횟수에 대한 최대 횟수를 구함
		int step = DEFINE.GameDefine.MAX_ACHIEVEMENT_STEP;
		int count = list.Count;
		// Every kind shares the same step cap, so the total starts at that cap times the table
		// size; for example, a cap of 10 with 20 kinds gives 200.
		int maxStep = step*count;

		int completeStep = 0;
		int rate = 0;

		foreach(var kvp in list) 
		{
			// Kinds 2, 5 and 17 are dropped from both the total and the completed count, and the
			// sort below skips them too.
			if(kvp.Key == 2 || kvp.Key == 5 || kvp.Key == 17) 
			{
				maxStep -= step;
				continue;
			}

			byte cStep = NrTSingleton<CAchievement>.Instance.GetStep(kvp.Key);
			completeStep += cStep;
		}

		// Truncated to a whole percent: 37 of 180 steps gives 20.5, shown as 20.
		rate = (int)((float)completeStep / (float)maxStep * 100.0f);
		// [-] is NGUI label markup that closes a colour tag.
		_labelCompleteRate.text = string.Format("{0:N0}%[-] ({1:N0}/{2:N0})", rate, completeStep, maxStep);

		if(isSort)
		{
			comingsoonList.Clear();
			notyetList.Clear();
			completedList.Clear();
			allCompletedList.Clear();
			foreach(var kvp in NrTSingleton<TableAchievementInfo>.Instance.GetList() )
			{
				if(kvp.Key == 2 || kvp.Key == 5 || kvp.Key == 17) 
				{
					continue;
				}

				OrderInfo info = new OrderInfo();
				info.kind = kvp.Key;
				info.isComingSoon = NrTSingleton<CAchievement>.Instance.IsComingSoon(kvp.Key);
				info.rate = NrTSingleton<CAchievement>.Instance.GetStepRate(kvp.Key);
				info.order = NrTSingleton<CAchievement>.Instance.GetOrder(kvp.Key);
				info.isAllComplete = NrTSingleton<CAchievement>.Instance.IsAllComplete(kvp.Key);
				// The checks run in this order, so a kind at full rate counts as completed even if
				// it is also marked coming soon or all-complete.
				if(1.0f <= info.rate)
				{
					completedList.Add(info);
				}
				else if(info.isComingSoon)
				{
					comingsoonList.Add(info);
				}
				else if(info.isAllComplete)
				{
					allCompletedList.Add(info);
				}
				else
				{
					notyetList.Add(info);
				}
			}

			completedList.Sort(SortByOrder);
			comingsoonList.Sort(SortByOrder);
			// In-progress kinds go highest rate first; the other lists sort by ascending order
			// only.
			notyetList.Sort(SortByRate);
			allCompletedList.Sort(SortByOrder);
		}

		// Rows fill in a fixed sequence: completed, coming soon, in progress, all-complete. Kinds
		// beyond the row count are dropped, and rows past the last kind keep whatever they showed
		// before.
		int currentItemIndex = 0;
		foreach(var info in completedList)
		{
			if(currentItemIndex >= _contentItemList.Count)
			{
				continue;
			}
			SetDataItem(_contentItemList[currentItemIndex], info.kind, targetKind);
			++currentItemIndex;
		}

		foreach(var info in comingsoonList)
		{
			if(currentItemIndex >= _contentItemList.Count)
			{
				continue;
			}
			SetDataItem(_contentItemList[currentItemIndex], info.kind, targetKind, true);
			++currentItemIndex;
		}

		foreach(var info in notyetList)
		{
			if(currentItemIndex >= _contentItemList.Count)
			{
				continue;
			}
			SetDataItem(_contentItemList[currentItemIndex], info.kind, targetKind);
			++currentItemIndex;
		}

		foreach(var info in allCompletedList)
		{
			if(currentItemIndex >= _contentItemList.Count)
			{
				continue;
			}
			SetDataItem(_contentItemList[currentItemIndex], info.kind, targetKind);
			++currentItemIndex;
		}

		// The first open leaves the scroll position alone; later sorted refreshes call
		// ResetPosition.
		if(_isOpened && isSort)
		{
			_scrollView.ResetPosition();
		}
		_isOpened = true;
	}

	/// <summary>
	/// Fills one row from the player's current step for kind; a kind with no player record counts
	/// as step 0. targetInfo is the table row for the next step, falling back to the current step's
	/// row when no next step exists, and it supplies the reward and status text.
	/// </summary>
	void SetDataItem(ContentItem item, int kind, int targetKind, bool isComingSoon = false)
	{
		item._labelTitle.text = NrTSingleton<CAchievement>.Instance.GetTitle(kind);
		CAchievementInfo info = NrTSingleton<CAchievement>.Instance.Get(kind);
		byte step = (null == info) ? (byte)0 : info.Step;
		NrAchievementInfo nextInfo = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step);
		NrAchievementInfo targetInfo = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, (byte)(step+1));
		if(null == targetInfo)
		{
			targetInfo = nextInfo;
		}

		int target_step = -1;

		int i = 0;
		// Each star holds two steps: full stars for step/2, then a half star if step is odd. For
		// step 5, stars 0 and 1 are full, star 2 is half and target_step ends at 2; step 0 leaves
		// it at -1, so no effect plays.
		for(i=0; i<5; ++i)
		{
			string name = string.Empty;
			if(i < step/2)
			{
				name = "Icon_Star";
				target_step = i;
			}
			else if(step/2 == i && 0 < step%2)
			{
				name = "Icon_Star_Half";
				target_step = i;
			}
			else
			{
				name = "Icon_Star_Empty";
			}
			item._sprSpriteList[i].spriteName = name;

			if( null != item._goEffectPrefab )	item._goEffectPrefab.SetActive(false);
		}

		if( kind == targetKind && 0 <= target_step )
			ShowStarEffect(item, target_step);

		// Below the maximum step the row shows progress and the next reward; at the maximum these
		// widgets and the stars are hidden, and the Max label shows instead.
		int rewardCash = (step < DEFINE.GameDefine.MAX_ACHIEVEMENT_STEP) ? targetInfo.RewardCash : 0;

		bool isVisible = (step < DEFINE.GameDefine.MAX_ACHIEVEMENT_STEP) ? true : false;

		// Status stays empty when the target row has no status text; otherwise its param token is
		// replaced by the target's Param value.
		string status = string.Empty;
		if(!string.IsNullOrEmpty(targetInfo.StatusText))
		{
			string param = string.Format("{0:N0}[-]", targetInfo.Param);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref status, targetInfo.StatusText, "param", param);
		}
		item._labelStatus.text = status;
		item._labelStatus.gameObject.SetActive(isVisible);

		int nowMount = NrTSingleton<CAchievement>.Instance.GetParam(kind);
		int maxMount = NrTSingleton<CAchievement>.Instance.GetMaxMount(kind);
		item._labelMount.text = string.Format("{0:N0}[-] / {1:N0}[-]", nowMount, maxMount);
		item._labelMount.gameObject.SetActive(isVisible);

		item._sliderProgressBar.value = NrTSingleton<CAchievement>.Instance.GetStepRate(kind);
		item._sliderProgressBar.gameObject.SetActive(isVisible);

		item._sprCash.gameObject.SetActive(isVisible);
		item._labelRewardCash.text = string.Format("{0:N0}[-]", rewardCash);
		item._labelRewardCash.gameObject.SetActive(isVisible);

		item._goApproach.SetActive(isComingSoon);

		item._labelMax.gameObject.SetActive(!isVisible);

		// The reward button carries its kind, so a click can be tied to the achievement it belongs
		// to.
		item._btnRewardGet.data = kind;

		// Claiming is possible only below the maximum step and once the current amount reaches the
		// required amount.
		bool isEnabled = (maxMount <= nowMount) ? true : false;
		if(isVisible && isEnabled)
		{
			item._btnRewardGet.isEnabled = true;
		}
		else
		{
			item._btnRewardGet.isEnabled = false;
		}

		foreach(var spr in item._sprSpriteList)
		{
			if(null == spr)
			{
				continue;
			}
			spr.gameObject.SetActive(isVisible);
		}
	}

	/// <summary>
	/// Reuses the row's effect object if one exists; otherwise it loads and instantiates the prefab
	/// once, and nothing plays if loading fails. The effect is reparented under the star at index,
	/// with its local x set to half the star's width and its y and z taken from the star's world
	/// position. It is then activated and a sound plays in overlap mode.
	/// </summary>
	void ShowStarEffect(ContentItem item, int index)
	{
		if( null != item._goEffectPrefab )		item._goEffectPrefab.SetActive(false);

		if(null == item._goEffectPrefab)
		{
			string strPath		= "Prefabs/Effects/eff_ui_questachievement";
			UnityEngine.Object objPrefab	= TsLoaderManager.Instance.Load_Object(strPath, TsLoadRequest.LoadType.None);

			if(null == objPrefab)
			{
				return;
			}

			item._goEffectPrefab = UnityEngine.Object.Instantiate(objPrefab) as GameObject;
		}
		if( null == item._goEffectPrefab )		return;

		Vector3 pos = item._sprSpriteList[index].transform.position;
		pos.x = item._sprSpriteList[index].width*0.5f;
		item._goEffectPrefab.transform.parent = item._sprSpriteList[index].transform;
		item._goEffectPrefab.transform.localPosition = pos;
		item._goEffectPrefab.SetActive(true);
		AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_TASK_COMPLETE", AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// Ascending by order; equal orders compare as 0.
	/// </summary>
	int SortByOrder(OrderInfo info1, OrderInfo info2)
	{
		if(info1.order < info2.order)
		{
			return -1;
		}
		else if(info1.order == info2.order)
		{
			return 0;
		}

		return 1;
	}

	/// <summary>
	/// Descending by rate, then ascending by order when rates are equal; for example, rate 0.8
	/// sorts before 0.5, and two entries at 0.5 sort by order.
	/// </summary>
	int SortByRate(OrderInfo info1, OrderInfo info2)
	{
		if(info1.rate > info2.rate)
		{
			return -1;
		}
		else if(info1.rate == info2.rate)
		{
			if(info1.order < info2.order)
			{
				return -1;
			}
			else if(info1.order == info2.order)
			{
				return 0;
			}
		}

		return 1;
	}
	#endregion
}
