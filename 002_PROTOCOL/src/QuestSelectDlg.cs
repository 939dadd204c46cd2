/*
 * Drives a quest-selection map dialog whose pages are pooled by a reusable scroll view. Init
 * builds _QuestGroupLine, one ordered key per quest, from siege packages (or RTS campaign packages
 * on the battle server). SetControl clears the drag panel and hands SetData and UpdateData to
 * ReuseScrollViewItem. SetData indexes each page object's positions, ways and effect by page
 * index, and UpdateData fills the positions from consecutive keys. Open finds the in-going quest
 * and its page before the first fill, and Update advances the scroll view and the cooldown
 * countdown.
 */
using Teldetec.Framework.Stage;
using ValtaNix;
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestSelectDlg : UIForm
{
	private const int MAX_POINT = 7;

	private const float WAY_ENABLE_ALPHA_VALUE = 1f;

	private const float WAY_DISABLE_ALPHA_VALUE = 0.7f;

	private const string UI_NAME = "QuestSelect_New7";

	/// <summary>
	/// Same prefab name that SetControl passes to ReuseScrollViewItem.Set for each map page.
	/// </summary>
	private const string UI_CONTENT_NAME = "QuestSelect_Map7";

	private UIPanel _dragPanel;

	/// <summary>
	/// Duration of the scroll banner's horizontal grow tween in ShowTitle.
	/// </summary>
	private float SCROLL_DURATION = 0.3f;

	private ReuseScrollViewItem _reuseScrollViewItem;

	private UILabel _labelCategory;

	private UILabel _labelQuestName;

	private Transform _transScroll;

	/// <summary>
	/// Counted index of the quest Open treats as in progress; the page arithmetic in Open and
	/// UpdateDataQuestInfoPos divides it by 7 positions per page.
	/// </summary>
	private int _inGoingQuestIndex;

	/// <summary>
	/// Curve taken from the TweenAlpha found on a "Way_" child in SetData before that tween is
	/// destroyed; it is later handed to each MapQuestWay for its fade tweens.
	/// </summary>
	private AnimationCurve _wayPointAnimationCurve;

	/// <summary>
	/// Stays false while Open sets the page and is true after; UpdateDataQuestInfoPos recenters the
	/// scroll view on the in-going quest only while it is false. Close and Hide reset it.
	/// </summary>
	private bool _isOnceOpenSet;

	private Color DEFAULT_COLOR = new Color(0.64f, 0.57f, 0.47f);

	private Color COMPLETE_COLOR = new Color(1f, 1f, 1f);

	private Color IN_GOING_COLOR = new Color(1f, 0.68f, 0f);

	private GameObject _goOpeningEffect;

	private UIButton _buttonClose;

	/// <summary>
	/// Set by Open once the completed count reaches the key count; UpdateDataQuestInfoPos then
	/// hides the scroll banner.
	/// </summary>
	private bool _isAllQuestComplete;

	private GameObject _goSelectActQuest;

	private UILabel _labelCoolTime;

	/// <summary>
	/// Throttles UpdateCoolTime to one refresh per second; Open resets it to MinValue so the first
	/// Update after opening refreshes at once.
	/// </summary>
	private DateTime lastUpdated = DateTime.MinValue;

	/// <summary>
	/// Time stamp shared by ShowOpeningEffect and HideOpeningEffect for the one-second minimum
	/// display time.
	/// </summary>
	private DateTime _lastUpdateTime = DateTime.MinValue;

	/// <summary>
	/// Package kind, cooldown, label and container of the in-going quest, captured by
	/// UpdateDataQuestInfoPos and read by UpdateCoolTime.
	/// </summary>
	private byte _selectPackageKind;

	private long _coolTime;

	private Transform _transCoolTime;

	/// <summary>
	/// Page index to the page GameObject that SetData received.
	/// </summary>
	private SortedDictionary<int, GameObject> _mapQuestInfoList = new SortedDictionary<int, GameObject>();

	/// <summary>
	/// Page index to position number (parsed from child names "MapQuestInfo_PositionN") to that
	/// position's controls.
	/// </summary>
	private SortedDictionary<int, SortedDictionary<int, MapQuestInfoPosition>> _mapQuestInfoPosList = new SortedDictionary<int, SortedDictionary<int, MapQuestInfoPosition>>();

	private List<string> _QuestGroupLine = new List<string>();

	/// <summary>
	/// Page index to way number (parsed from child names "Way_N") to the path leading into the
	/// position with the same number.
	/// </summary>
	private SortedDictionary<int, SortedDictionary<int, MapQuestWay>> _mapWayList = new SortedDictionary<int, SortedDictionary<int, MapQuestWay>>();

	/// <summary>
	/// Page index to that page's "eff_ui_QuestSelect_Map" child, whose Animator PlayEffect drives.
	/// </summary>
	private SortedDictionary<int, GameObject> _effectUIList = new SortedDictionary<int, GameObject>();

	/// <summary>
	/// Page objects keyed by GameObject name; the first object seen with a name is kept.
	/// </summary>
	private Dictionary<string, GameObject> m_MapQuestInfoList = new Dictionary<string, GameObject>();

	/// <summary>
	/// Controls of one quest slot on a map page, bound by SetData from the slot's child hierarchy.
	/// </summary>
	public class MapQuestInfoPosition
	{
		public GameObject _goPos;

		public Transform _transQuestState;

		public UIButtonEx _buttonQuestStateSelected;

		public UISprite _spriteFlag;

		public Transform _transPortrait;

		public UISprite _spritePortrait;

		public UILabel _labelChapter;

		public UILabel _labelChapterNum;

		public Transform _transNextAvailableTime;

		public UILabel _labelNextTime;
	}

	/// <summary>
	/// A dotted path between two slots. GeneratePath builds an ordered list start, way points, end
	/// and makes them transparent; PlayAnimation then fades them in one at a time, each tween's
	/// finish callback starting the next.
	/// </summary>
	public class MapQuestWay
	{
		private const float WAY_POINT_DURATION = 0.3f;

		private const float CHARACTER_MOVE_DURATION = 0.3f;

		private const float IN_GOING_POINT_BLINK_DURATION = 0.7f;

		private const float FLAG_DURATION = 0.7f;

		private const float WAY_ENABLE_ALPHA_VALUE = 1f;

		private const float WAY_DISABLE_ALPHA_VALUE = 0.7f;

		public GameObject _goWay;

		/// <summary>
		/// Keyed 1 to childCount, matching way point children named "1", "2" and so on.
		/// </summary>
		public SortedDictionary<int, MapQuestWayPoint> _wayPointList = new SortedDictionary<int, MapQuestWayPoint>();

		/// <summary>
		/// Cursor into _characterMovePath for the next fade; InitWayPoint sets it to 0 so an
		/// animation starts from the start slot.
		/// </summary>
		private int _wayPointIndex = 1;

		private int _characetrPosIndex;

		public List<GameObject> _characterMovePath = new List<GameObject>();

		private Vector3 _vMarginPos = Vector3.zero;

		private Vector3 _vStartBasePos = Vector3.zero;

		private Vector3 _vEndBasePos = Vector3.zero;

		public AnimationCurve _animationCurve;

		private Color DEFAULT_COLOR = new Color(0.71f, 0.47f, 0.02f);

		/// <summary>
		/// Resets the animation cursor and base positions so a later PlayAnimation replays the path
		/// from its first entry.
		/// </summary>
		private void InitWayPoint()
		{
			_wayPointIndex = 0;
			_characetrPosIndex = 0;
			_vMarginPos.x = 10f;
			_vMarginPos.y = 65f;
			_vMarginPos.z = 0f;
			_vStartBasePos = Vector3.zero;
			_vEndBasePos = Vector3.zero;
		}

		/// <summary>
		/// Activates the way root and sets every way point's alpha to 1 when isVisible or 0.7
		/// otherwise; it also rewinds the animation cursor.
		/// </summary>
		public void ShowWay(bool isVisible)
		{
			InitWayPoint();
			_goWay.SetActive(true);
			foreach (MapQuestWayPoint value in _wayPointList.Values)
			{
				if (value != null)
				{
					value._spriteWayPoint.alpha = ((!isVisible) ? 0.7f : 1f);
				}
			}
		}

		/// <summary>
		/// Builds the fade order start, way points in ascending key order, end; identical start and
		/// end leave the path empty so PlayAnimation does nothing.
		/// </summary>
		public void GeneratePath(GameObject startPos, GameObject endPos, Vector3 vStartBasePos, Vector3 vEndBasePos)
		{
			_characterMovePath.Clear();
			if (startPos == endPos)
			{
				return;
			}
			_vStartBasePos = vStartBasePos;
			_vEndBasePos = vEndBasePos;
			// Leftover tweens are removed with DestroyImmediate so they cannot overwrite the
			// colors and alphas set below.
			TweenColor component = startPos.GetComponent<TweenColor>();
			if (null != component)
			{
				UnityEngine.Object.DestroyImmediate(component);
			}
			TweenAlpha component2 = endPos.GetComponent<TweenAlpha>();
			if (null != component2)
			{
				UnityEngine.Object.DestroyImmediate(component2);
			}
			UIButtonEx componentInChildren = startPos.GetComponentInChildren<UIButtonEx>();
			if (null != componentInChildren)
			{
				UIWidget component3 = componentInChildren.GetComponent<UIWidget>();
				if (null != component3)
				{
					component3.color = DEFAULT_COLOR;
				}
			}
			_characterMovePath.Add(startPos);
			foreach (MapQuestWayPoint value in _wayPointList.Values)
			{
				if (value == null)
				{
					continue;
				}
				if (null == value._spriteWayPoint)
				{
					continue;
				}
				TweenAlpha component4 = value._spriteWayPoint.gameObject.GetComponent<TweenAlpha>();
				if (null != component4)
				{
					UnityEngine.Object.DestroyImmediate(component4);
				}
				// Each way point starts fully transparent; ShowWayPoint fades it back to 1.
				Color color = value._spriteWayPoint.color;
				color.a = 0f;
				value._spriteWayPoint.color = color;
				_characterMovePath.Add(value._spriteWayPoint.gameObject);
			}
			UIButtonEx componentInChildren2 = endPos.GetComponentInChildren<UIButtonEx>();
			if (null != componentInChildren2)
			{
				UIWidget component5 = componentInChildren2.GetComponent<UIWidget>();
				if (null != component5)
				{
					// The end slot's button is made transparent, which is why ShowWayPoint targets
					// that button instead of the end root.
					Color color2 = component5.color;
					color2.a = 0f;
					component5.color = color2;
				}
			}
			_characterMovePath.Add(endPos);
		}

		/// <summary>
		/// Fades in one path entry and registers itself as the tween's finish callback, so the
		/// chain stops when the cursor passes the last entry; e.g. start, three points and end give
		/// five 0.3 s fades, about 1.5 s in all.
		/// </summary>
		private void ShowWayPoint()
		{
			if (0 >= _characterMovePath.Count)
			{
				return;
			}
			if (_wayPointIndex >= _characterMovePath.Count)
			{
				return;
			}
			float duration = 0.3f;
			GameObject gameObject = _characterMovePath[_wayPointIndex];
			if (null == gameObject)
			{
				return;
			}
			// The last entry is the end slot, whose button child rather than the root was made
			// transparent in GeneratePath.
			if (_wayPointIndex == _characterMovePath.Count - 1)
			{
				UIButtonEx componentInChildren = gameObject.GetComponentInChildren<UIButtonEx>();
				if (null != componentInChildren)
				{
					gameObject = componentInChildren.gameObject;
				}
			}
			float from = 0f;
			float to = 1f;
			// Advanced before the tween starts so the finish callback fades the following entry.
			_wayPointIndex++;
			SetTweenAlpha(gameObject, from, to, UITweener.Style.Once, duration, ShowWayPoint);
		}

		/// <summary>
		/// Removes any alpha tween on the way root, then starts the chained fades from the current
		/// cursor.
		/// </summary>
		public void PlayAnimation()
		{
			if (null == _goWay)
			{
				return;
			}
			TweenAlpha component = _goWay.GetComponent<TweenAlpha>();
			if (null != component)
			{
				UnityEngine.Object.DestroyImmediate(component);
			}
			ShowWayPoint();
		}

		/// <summary>
		/// Pulses the last path entry, the end slot; an empty path returns without effect.
		/// </summary>
		private void PlayInGoingPos()
		{
			int num = _characterMovePath.Count - 1;
			if (0 > num)
			{
				return;
			}
			GameObject gameObject = _characterMovePath[num];
			PlayInGoingPos(gameObject);
		}

		/// <summary>
		/// Pulses the slot's "QuestState_Selected" child between scale 1 and 1.15 every 0.7 s; a
		/// slot without that child is left untouched.
		/// </summary>
		public void PlayInGoingPos(GameObject go)
		{
			Transform child = NkUtil.GetChild(go.transform, "QuestState_Selected");
			if (null != child)
			{
				go = child.gameObject;
				TweenColor component = go.GetComponent<TweenColor>();
				if (null != component)
				{
					UnityEngine.Object.DestroyImmediate(component);
				}
				Vector3 vector = new Vector3(1f, 1f, 1f);
				Vector3 vector2 = new Vector3(1.15f, 1.15f, 1.15f);
				SetTweenScale(go, vector, vector2, UITweener.Style.PingPong, 0.7f, null);
			}
		}

		/// <summary>
		/// Only acts when a scale tween exists, replacing it with a 1-to-1 tween that holds the
		/// button at normal size.
		/// </summary>
		public void StopInGoingPos(GameObject go, bool isEnable)
		{
			Transform child = NkUtil.GetChild(go.transform, "QuestState_Selected");
			if (null != child)
			{
				go = child.gameObject;
				TweenScale component = go.GetComponent<TweenScale>();
				if (null != component)
				{
					Vector3 vector = new Vector3(1f, 1f, 1f);
					Vector3 vector2 = new Vector3(1f, 1f, 1f);
					SetTweenScale(go, vector, vector2, UITweener.Style.PingPong, 0.7f, null);
				}
			}
		}

		/// <summary>
		/// Replaces rather than stacks: the old TweenAlpha is removed immediately so only the fresh
		/// one runs. The callback is added as one-shot, and ignoreTimeScale keeps the fade running
		/// when the time scale is 0.
		/// </summary>
		private void SetTweenAlpha(GameObject go, float from, float to, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate)
		{
			TweenAlpha component = go.GetComponent<TweenAlpha>();
			if (null != component)
			{
				UnityEngine.Object.DestroyImmediate(component);
			}
			component = go.AddComponent<TweenAlpha>();
			if (null != component)
			{
				component.animationCurve = _animationCurve;
				component.from = from;
				component.to = to;
				component.style = style;
				component.duration = duration;
				component.ignoreTimeScale = true;
				if (eventDelegate != null)
				{
					EventDelegate.Add(component.onFinished, new EventDelegate.Callback(eventDelegate), true);
				}
				component.enabled = true;
			}
		}

		/// <summary>
		/// Same replace-then-configure pattern as SetTweenAlpha for scale, without the shared
		/// animation curve.
		/// </summary>
		private void SetTweenScale(GameObject go, Vector3 from, Vector3 to, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate)
		{
			TweenScale component = go.GetComponent<TweenScale>();
			if (null != component)
			{
				UnityEngine.Object.DestroyImmediate(component);
			}
			component = go.AddComponent<TweenScale>();
			if (null != component)
			{
				component.from = from;
				component.to = to;
				component.style = style;
				component.duration = duration;
				component.ignoreTimeScale = true;
				if (eventDelegate != null)
				{
					EventDelegate.Add(component.onFinished, new EventDelegate.Callback(eventDelegate), true);
				}
				component.enabled = true;
			}
		}
	}

	public class MapQuestWayPoint
	{
		public UISprite _spriteWayPoint;
	}

	/// <summary>
	/// Binding is done in SetControl instead.
	/// </summary>
	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	/// <summary>
	/// Runs its scan only while the key list is empty, so a second Init keeps the existing order;
	/// if no key is produced it scans again next time.
	/// </summary>
	public override void Init()
	{
		if (_QuestGroupLine.Count > 0)
		{
			return;
		}
		for (int i = 0; i < NrTSingleton<QuestManager>.Instance.GetPackageCount(); i++)
		{
			byte packageKindByIndex = NrTSingleton<QuestManager>.Instance.GetPackageKindByIndex(i);
			// On the battle server only RTS campaign packages are listed; elsewhere only siege
			// packages.
			if (Scene.CurScene == Scene.Type.BATTLE_SERVER)
			{
				if (!NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(packageKindByIndex))
				{
					continue;
				}
			}
			else if (!NrTSingleton<QuestManager>.Instance.IsSIEGE(packageKindByIndex))
			{
				continue;
			}
			Quest.QuestPackage package = NrTSingleton<QuestManager>.Instance.GetPackage(packageKindByIndex);
			if (package == null)
			{
				continue;
			}
			for (int j = 0; j < package.GetQuestGroupCount(); j++)
			{
				byte questGroupKindByIndex = package.GetQuestGroupKindByIndex(j);
				// Group kind 0 and non-positive quest kinds are skipped and produce no key.
				if (questGroupKindByIndex <= 0)
				{
					continue;
				}
				Quest.QuestGroup group = NrTSingleton<QuestManager>.Instance.GetGroup(packageKindByIndex, questGroupKindByIndex);
				if (group == null)
				{
					continue;
				}
				for (int k = 0; k < group.GetQuestCount(); k++)
				{
					short questKindByIndex = group.GetQuestKindByIndex(k);
					if (0 >= questKindByIndex)
					{
						continue;
					}
					// A group with one quest gets flag 2, since the last-quest test runs after the
					// first-quest test.
					byte b = 0;
					if (k == 0)
					{
						b = 1;
					}
					if (k == group.GetQuestCount() - 1)
					{
						b = 2;
					}
					_QuestGroupLine.Add(string.Format("{0:000}.{1:00}.{2:000}.{3}", packageKindByIndex, questGroupKindByIndex, questKindByIndex, b));
				}
			}
		}
	}

	/// <summary>
	/// Binds the fixed controls, empties the drag panel and connects the reuse scroll view that
	/// calls SetData and UpdateData.
	/// </summary>
	public override void SetControl()
	{
		BindControl(base.UIObject.transform, ref _dragPanel, "DragPanel");
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Fixed");
		if (null != childNoRecursive)
		{
			_transScroll = NkUtil.GetChildNoRecursive(childNoRecursive, "Sprite_Scroll");
			if (null != _transScroll)
			{
				BindControl(_transScroll, ref _labelCategory, "Label_Category");
				BindControl(_transScroll, ref _labelQuestName, "Label_QuestName");
				// Cleared until ShowTitle fills it for the in-going quest.
				_labelQuestName.text = string.Empty;
			}
			BindControl(childNoRecursive, ref _buttonClose, "Btn_Close");
			// Close clicks call "OnClickClose" by name on the first MonoBehaviour of the scene
			// object "UIEventQuest".
			GameObject gameObject = GameObject.Find("UIEventQuest");
			MonoBehaviour script = gameObject.GetComponent<MonoBehaviour>();
			_buttonClose.onClick.Add(new EventDelegate(script, "OnClickClose"));
			Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(childNoRecursive, "SelectActQuest");
			if (null != childNoRecursive2)
			{
				_goSelectActQuest = childNoRecursive2.gameObject;
				_goSelectActQuest.SetActive(false);
			}
		}
		if (null != _dragPanel)
		{
			// Existing children are removed so the scroll view holds only its own map items;
			// Destroy takes effect at the end of the frame.
			for (int i = 0; i < _dragPanel.transform.childCount; i++)
			{
				Transform child = _dragPanel.transform.GetChild(i);
				if (null != child)
				{
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
		}
		_reuseScrollViewItem = new ReuseScrollViewItem();
		if (null != _dragPanel && _reuseScrollViewItem != null)
		{
			// Three map pages of the prefab, matching page indices 1 to 3 that AllOffEffect walks;
			// SetData and UpdateData are the fill callbacks.
			_reuseScrollViewItem.Set(_dragPanel, _dragPanel.gameObject, "QuestSelect_Map7", 3, SetData, UpdateData);
		}
	}

	/// <summary>
	/// Each frame advances the pooled scroll view and the cooldown label.
	/// </summary>
	public override void Update()
	{
		if (_reuseScrollViewItem != null)
		{
			_reuseScrollViewItem.Update();
		}
		UpdateCoolTime();
	}

	/// <summary>
	/// Refreshes the in-going quest's remaining cooldown at most once a second, and only while its
	/// label and container are active and the cooldown is positive.
	/// </summary>
	private void UpdateCoolTime()
	{
		if (null == _labelCoolTime)
		{
			return;
		}
		if (!_labelCoolTime.transform.parent.gameObject.activeInHierarchy)
		{
			return;
		}
		if (!_transCoolTime.gameObject.activeInHierarchy)
		{
			return;
		}
		if (0 >= _coolTime)
		{
			return;
		}
		// Ticks divided by 10000 gives milliseconds, so the test below waits 1000 ms between
		// refreshes.
		long num = DateTime.Now.Ticks / 10000;
		long num2 = lastUpdated.Ticks / 10000;
		if (num < num2 + 1000)
		{
			return;
		}
		lastUpdated = DateTime.Now;
		// Package kinds 12 and above read the PvP completion time, lower kinds the siege
		// completion time.
		long @int = ((12 <= _selectPackageKind) ? NrTSingleton<CUser>.Instance.PvpQuestCompleteTime : NrTSingleton<CUser>.Instance.SiegeQuestCompleteTime);
		long num3 = 0L;
		long num4 = PublicMethod.GetDueDay(0L);
		// Elapsed time is GetDueDay minus the completion time; once it reaches the cooldown the
		// block is hidden and 0 is shown. E.g. cooldown 3600 with 600 elapsed shows
		// ConvertTime(3000).
		if (_coolTime <= num4 - @int)
		{
			num3 = 0L;
			_transCoolTime.gameObject.SetActive(false);
		}
		else
		{
			num3 = _coolTime - (num4 - @int);
		}
		string text = PublicMethod.ConvertTime((int)num3);
		string text2 = text;
		// Spaces are stripped from the converted text before display.
		text2 = text2.Replace(" ", string.Empty);
		_labelCoolTime.text = text2;
	}

	/// <summary>
	/// Creates at most one opening effect, parented under this dialog with its scale, and stamps
	/// the time HideOpeningEffect checks.
	/// </summary>
	private void ShowOpeningEffect()
	{
		if (null != _goOpeningEffect)
		{
			return;
		}
		string path = "Interface/eff_ui_QuestOpening";
		UnityEngine.Object obj = Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != obj)
		{
			_goOpeningEffect = (UnityEngine.Object.Instantiate(obj) as GameObject);
			if (null != _goOpeningEffect)
			{
				_goOpeningEffect.transform.parent = base.gameObject.transform;
				_goOpeningEffect.transform.localScale = base.gameObject.transform.localScale;
			}
		}
		_lastUpdateTime = DateTime.Now;
	}

	/// <summary>
	/// Removes the opening effect only once at least 1000 ms have passed since it was shown;
	/// earlier calls do nothing.
	/// </summary>
	private void HideOpeningEffect()
	{
		if (null == _goOpeningEffect)
		{
			return;
		}
		long num = DateTime.Now.Ticks / 10000;
		long num2 = _lastUpdateTime.Ticks / 10000;
		if (num >= num2 + 1000)
		{
			if (null != _goOpeningEffect)
			{
				UnityEngine.Object.DestroyImmediate(_goOpeningEffect);
			}
			_lastUpdateTime = DateTime.Now;
		}
	}

	/// <summary>
	/// Scans the keys for the in-going quest, counts completions, selects the page, then re-enables
	/// the page effects. The scroll view's fills during SetPage run with _isOnceOpenSet false, so
	/// they recenter on the in-going quest.
	/// </summary>
	public override void Open()
	{
		base.Open();
		_isOnceOpenSet = false;
		int num = 0;
		int num2 = 0;
		bool flag = true;
		foreach (string item in _QuestGroupLine)
		{
			if (string.IsNullOrEmpty(item))
			{
				continue;
			}
			byte b = QuestManager.ParseQuestPackageKind(item);
			byte b2 = QuestManager.ParseQuestGroupKind(item);
			short num3 = QuestManager.ParseQuestKind(item);
			if (b <= 0 || b2 <= 0 || num3 <= 0)
			{
				continue;
			}
			Quest.QuestPackage package = NrTSingleton<QuestManager>.Instance.GetPackage(b);
			if (package == null)
			{
				continue;
			}
			Quest.QuestGroup group = package.GetGroup(b2);
			if (group == null)
			{
				continue;
			}
			Quest.Quest quest = group.GetQuest(num3);
			if (quest == null)
			{
				continue;
			}
			string title = quest.GetTitle();
			if (!string.IsNullOrEmpty(title))
			{
				if (!NrTSingleton<QuestManager>.Instance.IsComplete(b, b2, num3))
				{
					if (flag)
					{
						_inGoingQuestIndex = num;
					}
					flag = false;
				}
				else
				{
					flag = true;
					num2++;
				}
				num++;
			}
		}
		// Keys skipped as unparsable or untitled are not counted as complete here, so they keep
		// this flag false.
		if (num2 >= _QuestGroupLine.Count)
		{
			_isAllQuestComplete = true;
		}
		if (_reuseScrollViewItem != null)
		{
			// Seven positions per page; e.g. index 6 gives page 1 and index 9 gives page 2.
			int page = _inGoingQuestIndex / 7 + 1;
			_reuseScrollViewItem.SetPage(page);
		}
		SetEffectUI(true);
		_isOnceOpenSet = true;
		if (Scene.CurScene == Scene.Type.BATTLE_SERVER)
		{
			BridgemodeManager.Instance.CheckPossibleMode();
		}
		// Forces the next UpdateCoolTime call to refresh immediately.
		lastUpdated = DateTime.MinValue;
		AudioManager.Instance.PlayUI(base.UIObject.gameObject, "ETC/UI_SFX_MAP_MOVE", AudioManager.ePlayType.OVERLAP);
	}

	public bool IsShow()
	{
		return base.UIObject.activeInHierarchy;
	}

	/// <summary>
	/// Clearing the flag lets the next open recenter on the in-going quest.
	/// </summary>
	public override void Close()
	{
		_isOnceOpenSet = false;
		base.Close();
	}

	public override void Hide()
	{
		_isOnceOpenSet = false;
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	/// <summary>
	/// Called per pooled map page: rebuilds that page's position, way and effect dictionaries from
	/// the page's direct children.
	/// </summary>
	public void SetData(int index, GameObject go)
	{
		if (!m_MapQuestInfoList.ContainsKey(go.name))
		{
			m_MapQuestInfoList.Add(go.name, go);
		}
		// Entries for a re-delivered index are removed first so the Adds below do not throw on
		// duplicate keys.
		if (_mapQuestInfoPosList.ContainsKey(index))
		{
			_mapQuestInfoList.Remove(index);
			_mapQuestInfoPosList.Remove(index);
			_mapWayList.Remove(index);
			_effectUIList.Remove(index);
		}
		_mapQuestInfoList.Add(index, go);
		_mapQuestInfoPosList.Add(index, new SortedDictionary<int, MapQuestInfoPosition>());
		_mapWayList.Add(index, new SortedDictionary<int, MapQuestWay>());
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Transform child = go.transform.GetChild(i);
			if (null == child)
			{
				continue;
			}
			int result = 0;
			string text = string.Empty;
			string input = string.Empty;
			text = child.name;
			input = text.Replace("MapQuestInfo_Position", string.Empty);
			// Only the first child per position number is used; e.g. "MapQuestInfo_Position3"
			// becomes position 3.
			if (int.TryParse(input, out result) && !_mapQuestInfoPosList[index].ContainsKey(result))
			{
				MapQuestInfoPosition mapQuestInfoPosition = new MapQuestInfoPosition();
				mapQuestInfoPosition._goPos = child.gameObject;
				mapQuestInfoPosition._transQuestState = NkUtil.GetChildNoRecursive(child, "QuestState");
				BindControl(mapQuestInfoPosition._transQuestState, ref mapQuestInfoPosition._buttonQuestStateSelected, "QuestState_Selected");
				GameObject gameObject = GameObject.Find("UIEventQuest");
				if (null != gameObject)
				{
					MonoBehaviour component = gameObject.GetComponent<MonoBehaviour>();
					if (null != component)
					{
						// Each slot's button raises "OnClickSelectQuest" on UIEventQuest;
						// UpdateDataQuestInfoPos later stores "key,chapterIndex" in the button's
						// data.
						mapQuestInfoPosition._buttonQuestStateSelected.onClick.Add(new EventDelegate(component, "OnClickSelectQuest"));
					}
				}
				BindControl(mapQuestInfoPosition._transQuestState, ref mapQuestInfoPosition._spriteFlag, "Sprite_Flag");
				mapQuestInfoPosition._spriteFlag.gameObject.SetActive(false);
				mapQuestInfoPosition._transPortrait = NkUtil.GetChildNoRecursive(mapQuestInfoPosition._buttonQuestStateSelected.transform, "Port");
				string name = string.Format("Sprite_Port1");
				BindControl(mapQuestInfoPosition._transPortrait, ref mapQuestInfoPosition._spritePortrait, name);
				_mapQuestInfoPosList[index].Add(result, mapQuestInfoPosition);
				BindControl(child, ref mapQuestInfoPosition._labelChapter, "Label_Chapter");
				BindControl(child, ref mapQuestInfoPosition._labelChapterNum, "Label_ChapterNum");
				mapQuestInfoPosition._transNextAvailableTime = NkUtil.GetChildNoRecursive(mapQuestInfoPosition._transQuestState, "NextAvailableTime");
				BindControl(mapQuestInfoPosition._transNextAvailableTime, ref mapQuestInfoPosition._labelNextTime, "Label_NextTime");
			}
			input = text.Replace("Way_", string.Empty);
			// "Way_2" becomes way 2, the path into position 2 of the same page.
			if (int.TryParse(input, out result) && !_mapWayList[index].ContainsKey(result))
			{
				MapQuestWay mapQuestWay = new MapQuestWay();
				mapQuestWay._goWay = child.gameObject;
				TweenAlpha component2 = child.gameObject.GetComponent<TweenAlpha>();
				if (null != component2)
				{
					_wayPointAnimationCurve = component2.animationCurve;
					UnityEngine.Object.DestroyImmediate(component2);
				}
				// Way points are bound by the names "1" to childCount, giving 1-based keys.
				for (int j = 1; j <= child.childCount; j++)
				{
					if (!mapQuestWay._wayPointList.ContainsKey(j))
					{
						MapQuestWayPoint mapQuestWayPoint = new MapQuestWayPoint();
						string name2 = $"{j}";
						BindControl(child, ref mapQuestWayPoint._spriteWayPoint, name2);
						mapQuestWay._wayPointList.Add(j, mapQuestWayPoint);
					}
				}
				_mapWayList[index].Add(result, mapQuestWay);
			}
			// The page effect is forced active and recorded under the page index for PlayEffect.
			if (child.name == "eff_ui_QuestSelect_Map")
			{
				child.gameObject.SetActive(true);
				_effectUIList.Add(index, child.gameObject);
			}
		}
	}

	/// <summary>
	/// Activates the slot button and applies alpha to its default color and every way point;
	/// isEnable forces alpha 1.
	/// </summary>
	private void SetWayAlpha(UIButtonEx buttonPos, SortedDictionary<int, MapQuestWayPoint> wayPointList, bool isEnable, float alpha)
	{
		if (isEnable)
		{
			alpha = 1f;
		}
		if (null != buttonPos)
		{
			buttonPos.gameObject.SetActive(true);
			Color defaultColor = buttonPos.defaultColor;
			defaultColor.a = alpha;
			buttonPos.defaultColor = defaultColor;
		}
		foreach (MapQuestWayPoint value in wayPointList.Values)
		{
			if (value == null)
			{
				continue;
			}
			Color color = value._spriteWayPoint.color;
			color.a = alpha;
			value._spriteWayPoint.color = color;
		}
	}

	/// <summary>
	/// Enabled and complete gives COMPLETE_COLOR, enabled and incomplete gives IN_GOING_COLOR,
	/// disabled gives DEFAULT_COLOR, applied to default, hover and widget color.
	/// </summary>
	private void SetButtonColor(UIButtonEx buttonEx, bool isEnable, bool isComplete)
	{
		if (null == buttonEx)
		{
			return;
		}
		Color color = (isEnable ? COMPLETE_COLOR : DEFAULT_COLOR);
		if (isEnable && !isComplete)
		{
			color = IN_GOING_COLOR;
		}
		buttonEx.defaultColor = color;
		buttonEx.hover = color;
		Transform transform = buttonEx.transform;
		UIWidget component = transform.gameObject.GetComponent<UIWidget>();
		if (null != component)
		{
			component.color = color;
		}
	}

	/// <summary>
	/// Traced case by case, the button ends up enabled exactly when isEnable is true; isComplete
	/// does not change the result.
	/// </summary>
	private void SetButtonDisable(UIButtonEx buttonEx, bool isEnable, bool isComplete)
	{
		if (null == buttonEx)
		{
			return;
		}
		bool flag = ((!isEnable) ? true : false);
		if (isEnable && !isComplete)
		{
			flag = false;
		}
		((UIButton)buttonEx).isEnabled = 0 == (flag ? 1 : 0);
	}

	/// <summary>
	/// Picks the slot portrait from the quest's rewards, each match overwriting the last: a unit
	/// reward of type 2 gives its attack portrait, and on BRIDGEMODE_BATTLESERVER item and cash
	/// rewards can override. With no match the portrait container is hidden.
	/// </summary>
	private void SetButtonGeneral(Transform transParent, UISprite sprite, Quest.Quest quest, bool IsSIEGE)
	{
		if (null == transParent || null == sprite)
		{
			return;
		}
		string text = string.Empty;
		Quest.QuestReward[] array = quest.FindReward(Quest.QuestReward.QUESTREWARD.UNIT);
		foreach (Quest.QuestReward questReward in array)
		{
			if (questReward == null)
			{
				continue;
			}
			// Siege quests look up units in the NORMAL table, others in the RTS table.
			BaseTable.NrUnitInfoType inputType = (IsSIEGE ? BaseTable.NrUnitInfoType.NORMAL : BaseTable.NrUnitInfoType.RTS);
			int index = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(questReward.Param1, inputType);
			BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(index, inputType);
			if (nrUnitInfo == null || nrUnitInfo.Type != 2)
			{
				continue;
			}
			text = string.Format("Pot_{0}_attackMain", questReward.Param1);
			GameObject gameObject = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack");
			if (null != gameObject)
			{
				UIAtlas component = gameObject.GetComponent<UIAtlas>();
				if (null != component)
				{
					sprite.atlas = component;
				}
			}
		}
		if (Scene.CurScene == Scene.Type.BRIDGEMODE_BATTLESERVER)
		{
			array = quest.FindReward(Quest.QuestReward.QUESTREWARD.ITEM);
			foreach (Quest.QuestReward questReward2 in array)
			{
				if (questReward2 == null)
				{
					continue;
				}
				int index2 = NrTSingleton<BaseTable.TableItem>.Instance.FindKindByCode(questReward2.Param1);
				BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(index2);
				if (nrItemInfo != null)
				{
					text = nrItemInfo.ITEM_IMAGE;
					GameObject gameObject2 = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconItemAtlas");
					if (null != gameObject2)
					{
						UIAtlas component2 = gameObject2.GetComponent<UIAtlas>();
						if (null != component2)
						{
							sprite.atlas = component2;
						}
					}
				}
			}
			array = quest.FindReward(Quest.QuestReward.QUESTREWARD.CASH);
			foreach (Quest.QuestReward questReward3 in array)
			{
				if (questReward3 == null)
				{
					continue;
				}
				int result = 0;
				int.TryParse(questReward3.Param1, out result);
				// Cash rewards show the jade icon when the package kind is 12 or more or the
				// parsed amount is 10 or more.
				if (12 <= quest.PackageKind || 10 <= result)
				{
					text = "Icon_Jade";
					GameObject gameObject3 = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconItemAtlas");
					if (null != gameObject3)
					{
						UIAtlas component3 = gameObject3.GetComponent<UIAtlas>();
						if (null != component3)
						{
							sprite.atlas = component3;
						}
					}
				}
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			transParent.gameObject.SetActive(false);
		}
		else
		{
			sprite.spriteName = text;
			transParent.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Fills one pooled page from consecutive keys and returns false when the list ran out or a
	/// quest had no title. It first locates the in-going quest's slot and that of the quest before
	/// it.
	/// </summary>
	private bool UpdateDataQuestInfoPos(int updatePageNum, int currentPageNum, int maxContentCnt)
	{
		if (!base.UIObject.activeInHierarchy)
		{
			return false;
		}
		// num is the in-going quest's page wrapped into 1..maxContentCnt, num3 its 1-based
		// position; num4 and num5 locate the quest before it. E.g. index 9 with 3 pages gives page
		// 2 position 3 and previous page 2 position 2; index 7 gives page 2 position 1 and
		// previous page 1 position 7.
		int num = _inGoingQuestIndex / 7 + 1;
		int num2 = num % maxContentCnt;
		num = ((num2 != 0) ? num2 : maxContentCnt);
		int num3 = (_inGoingQuestIndex + 1) % 7;
		num3 = ((num3 != 0) ? num3 : 7);
		int num4 = ((num3 == 1) ? (num - 1) : num);
		// A previous page of 0 wraps to 1 for the first page or to page 3 later; e.g. index 21
		// gives page 1 position 1 with the previous quest at page 3 position 7.
		num4 = ((0 >= num4) ? ((_inGoingQuestIndex <= 7) ? 1 : (num4 + 3)) : num4);
		int num5 = _inGoingQuestIndex % 7;
		// Index 0 maps to position 1, so both slots are the same object and no path leads into it.
		num5 = ((0 >= num5) ? ((_inGoingQuestIndex != 0) ? 7 : 1) : num5);
		GameObject goPos = _mapQuestInfoPosList[num4][num5]._goPos;
		GameObject goPos2 = _mapQuestInfoPosList[num][num3]._goPos;
		int num6 = 0;
		bool flag = true;
		// Way 1's first point on page 1 is hidden while both page numbers are within the first
		// cycle of pages, and shown once a later page number reuses the first page.
		if (updatePageNum <= maxContentCnt && currentPageNum <= maxContentCnt)
		{
			flag = false;
		}
		MapQuestWay mapQuestWay = _mapWayList[1][1];
		if (mapQuestWay != null)
		{
			mapQuestWay._wayPointList[1]._spriteWayPoint.gameObject.SetActive(flag);
		}
		// Wraps the requested page into a pooled index; e.g. page 5 of 3 gives 2. Page number 0
		// uses currentPageNum instead.
		int num7 = updatePageNum % maxContentCnt;
		int num8 = ((num7 != 0) ? num7 : maxContentCnt);
		num8 = ((updatePageNum != 0) ? num8 : currentPageNum);
		if (!_mapQuestInfoPosList.ContainsKey(num8))
		{
			return false;
		}
		SortedDictionary<int, MapQuestInfoPosition> sortedDictionary = _mapQuestInfoPosList[num8];
		if (sortedDictionary == null)
		{
			return false;
		}
		bool result = true;
		int num9 = updatePageNum - 1;
		if (num9 <= 0)
		{
			num9 = 0;
		}
		int num10 = 0;
		// First key index for this page is positions per page times page minus one; e.g. 7
		// positions on page 3 start at 14.
		num10 = sortedDictionary.Count * num9;
		byte b = 0;
		int num11 = 0;
		// num10 advances only at the bottom of the loop body, so a position left by continue
		// leaves the next position with the same key index.
		foreach (int key in sortedDictionary.Keys)
		{
			MapQuestInfoPosition mapQuestInfoPosition = sortedDictionary[key];
			if (mapQuestInfoPosition == null)
			{
				continue;
			}
			// Expects a "Way_N" entry for every position N on the page.
			MapQuestWay mapQuestWay2 = _mapWayList[num8][key];
			if (mapQuestWay2 == null)
			{
				continue;
			}
			// Past the last key the slot and its path are hidden and the page reports false.
			if (_QuestGroupLine.Count <= num10)
			{
				result = false;
				mapQuestInfoPosition._buttonQuestStateSelected.gameObject.SetActive(false);
				mapQuestInfoPosition._spriteFlag.gameObject.SetActive(false);
				mapQuestWay2.ShowWay(false);
				mapQuestInfoPosition._transPortrait.gameObject.SetActive(false);
				mapQuestInfoPosition._labelChapter.gameObject.SetActive(false);
				mapQuestInfoPosition._labelChapterNum.gameObject.SetActive(false);
				mapQuestInfoPosition._transNextAvailableTime.gameObject.SetActive(false);
				continue;
			}
			string questGroupKindKey = _QuestGroupLine[num10];
			if (string.IsNullOrEmpty(questGroupKindKey))
			{
				continue;
			}
			byte b2 = QuestManager.ParseQuestPackageKind(questGroupKindKey);
			byte b3 = QuestManager.ParseQuestGroupKind(questGroupKindKey);
			short num12 = QuestManager.ParseQuestKind(questGroupKindKey);
			if (b2 <= 0 || b3 <= 0 || num12 <= 0)
			{
				continue;
			}
			Quest.QuestPackage package = NrTSingleton<QuestManager>.Instance.GetPackage(b2);
			if (package == null)
			{
				continue;
			}
			Quest.QuestGroup group = package.GetGroup(b3);
			if (group == null)
			{
				continue;
			}
			Quest.Quest quest = group.GetQuest(num12);
			if (quest == null)
			{
				continue;
			}
			string title = quest.GetTitle();
			if (string.IsNullOrEmpty(title))
			{
				result = false;
				mapQuestInfoPosition._buttonQuestStateSelected.gameObject.SetActive(false);
				mapQuestInfoPosition._spriteFlag.gameObject.SetActive(false);
				mapQuestWay2.ShowWay(false);
				mapQuestInfoPosition._transPortrait.gameObject.SetActive(false);
				mapQuestInfoPosition._labelChapter.gameObject.SetActive(false);
				mapQuestInfoPosition._labelChapterNum.gameObject.SetActive(false);
				mapQuestInfoPosition._transNextAvailableTime.gameObject.SetActive(false);
				continue;
			}
			// b tracks the package of the previous slot and num11 the key index where that
			// package's run starts; on the first filled slot it walks back through earlier keys of
			// the same package.
			if (b == 0)
			{
				b = b2;
				num11 = num10;
				while (0 < num11 && QuestManager.ParseQuestPackageKind(_QuestGroupLine[num11 - 1]) == b2)
				{
					num11--;
				}
			}
			if (b != b2)
			{
				num11 = num10;
			}
			b = b2;
			bool flag2 = NrTSingleton<QuestManager>.Instance.IsQuesetEnable(b2, b3, num12);
			bool flag3 = NrTSingleton<QuestManager>.Instance.IsComplete(b2, b3, num12);
			bool iSIEGE = NrTSingleton<QuestManager>.Instance.IsSIEGE(b2);
			mapQuestInfoPosition._buttonQuestStateSelected.gameObject.SetActive(true);
			SetButtonDisable(mapQuestInfoPosition._buttonQuestStateSelected, flag2, flag3);
			SetButtonGeneral(mapQuestInfoPosition._transPortrait, mapQuestInfoPosition._spritePortrait, quest, iSIEGE);
			mapQuestInfoPosition._spriteFlag.gameObject.SetActive(flag3);
			// Offset within the package run; e.g. a run starting at index 10 and a key at 14 gives
			// 4, shown as "5".
			int num13 = num10 - num11;
			string text = $"{questGroupKindKey},{num13}";
			string input = NTextManager.Instance.GetText("Interface", "1671");
			string replace = string.Format("{0:N0}", num13 + 1);
			mapQuestInfoPosition._labelChapter.gameObject.SetActive(true);
			mapQuestInfoPosition._labelChapterNum.gameObject.SetActive(true);
			mapQuestInfoPosition._labelChapterNum.text = replace;
			mapQuestInfoPosition._buttonQuestStateSelected.data = text;
			// The very first key never gets a full-alpha path into its slot.
			bool isEnable = ((num10 == 0) ? false : flag2);
			mapQuestWay2.ShowWay(isEnable);
			mapQuestWay2.StopInGoingPos(mapQuestInfoPosition._goPos, flag2);
			bool active = false;
			active = flag2 && !flag3 && 0 < quest.CoolTime;
			// The cooldown block needs an enabled, incomplete quest with a positive CoolTime, and
			// is then kept only on the in-going slot.
			mapQuestInfoPosition._transNextAvailableTime.gameObject.SetActive(1 == (active ? 1 : 0));
			if (_mapQuestInfoPosList[num][num3]._transNextAvailableTime != mapQuestInfoPosition._transNextAvailableTime)
			{
				mapQuestInfoPosition._transNextAvailableTime.gameObject.SetActive(false);
			}
			if (flag2 && !flag3)
			{
				bool flag4 = false;
				if (_inGoingQuestIndex == num10)
				{
					// PlayerPrefs "GroupKey" remembers the last in-going key; the banner animates
					// only when a stored, different key is replaced.
					string @string = PlayerPrefs.GetString("GroupKey", string.Empty);
					if (@string == questGroupKindKey || string.IsNullOrEmpty(@string))
					{
						flag4 = false;
						PlayerPrefs.SetString("GroupKey", questGroupKindKey);
					}
					else
					{
						flag4 = true;
						PlayerPrefs.SetString("GroupKey", questGroupKindKey);
					}
					// Plays "unlock_NN" with NN the in-going position; at index 0, where both
					// slots coincide, "unlock_01" is used.
					if (goPos != goPos2)
					{
						PlayEffect(num, $"unlock_{num3:D2}");
					}
					else
					{
						PlayEffect(num, $"unlock_{1:D2}");
					}
					// Records that this fill drew the in-going quest, which chooses the unlock
					// effect instead of Idle after the loop.
					num6 = currentPageNum;
				}
				mapQuestWay2._animationCurve = _wayPointAnimationCurve;
				if (_inGoingQuestIndex == num10)
				{
					// Captures the in-going quest's cooldown inputs for UpdateCoolTime.
					_coolTime = quest.CoolTime;
					_labelCoolTime = _mapQuestInfoPosList[num][num3]._labelNextTime;
					_selectPackageKind = quest.PackageKind;
					_transCoolTime = _mapQuestInfoPosList[num][num3]._transNextAvailableTime;
					Vector3 localPosition = _mapQuestInfoList[num4].transform.localPosition;
					Vector3 localPosition2 = _mapQuestInfoList[num].transform.localPosition;
					ShowTitle(flag4, num13);
				}
				// Recenters only during Open's first fill, not on later scrolling.
				if (!_isOnceOpenSet)
				{
					_reuseScrollViewItem.SetScrollPosToCenter(goPos2);
				}
			}
			num10++;
		}
		if (_isAllQuestComplete)
		{
			_transScroll.gameObject.SetActive(false);
		}
		// Pages that did not draw the in-going quest get their effect set to Idle.
		if (num6 != currentPageNum)
		{
			PlayEffect(num8, "Idle");
		}
		else
		{
			PlayEffect(num, $"unlock_{num3:D2}");
		}
		return result;
	}

	public bool UpdateData(int updatePageNum, int currentPageNum, int maxContentCnt)
	{
		bool result = false;
		result = UpdateDataQuestInfoPos(updatePageNum, currentPageNum, maxContentCnt);
		return result;
	}

	/// <summary>
	/// Fills the scroll banner with the in-going quest's chapter number and title; when animating
	/// it starts at x scale 0 and grows to 1 over SCROLL_DURATION, otherwise it is shown at full
	/// size.
	/// </summary>
	private void ShowTitle(bool isShowAnimation, int questIndexByGroup)
	{
		Vector3 localScale = Vector3.zero;
		localScale.x = ((!isShowAnimation) ? 1f : 0f);
		localScale.y = 1f;
		localScale.z = 1f;
		_transScroll.localScale = localScale;
		int num = _inGoingQuestIndex;
		num = ((num >= 0) ? num : 0);
		string questGroupKindKey = _QuestGroupLine[num];
		byte b = QuestManager.ParseQuestPackageKind(questGroupKindKey);
		byte b2 = QuestManager.ParseQuestGroupKind(questGroupKindKey);
		short num2 = QuestManager.ParseQuestKind(questGroupKindKey);
		if (b <= 0 || b2 <= 0 || num2 <= 0)
		{
			return;
		}
		Quest.QuestGroup group = NrTSingleton<QuestManager>.Instance.GetGroup(b, b2);
		if (group == null)
		{
			return;
		}
		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(b, b2, num2);
		if (quest == null)
		{
			return;
		}
		string input = string.Empty;
		string src = string.Empty;
		input = NTextManager.Instance.GetText("Interface", "1671");
		// The "param" placeholder in interface text 1671 is replaced by the 1-based chapter
		// number.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref src, input, "param", questIndexByGroup + 1);
		_labelCategory.text = src;
		_labelQuestName.text = $"<{quest.GetTitle()}>";
		if (!isShowAnimation)
		{
			return;
		}
		TweenScale tweenScale = _transScroll.GetComponent<TweenScale>();
		if (null != tweenScale)
		{
			// Destroy is deferred, so the old tween exists alongside the new one until the end of
			// the frame.
			UnityEngine.Object.Destroy(tweenScale);
		}
		tweenScale = _transScroll.gameObject.AddComponent<TweenScale>();
		if (null != tweenScale)
		{
			tweenScale.from.x = 0f;
			tweenScale.from.y = 1f;
			tweenScale.from.z = 1f;
			tweenScale.to.x = 1f;
			tweenScale.to.y = 1f;
			tweenScale.to.z = 1f;
			tweenScale.style = UITweener.Style.Once;
			tweenScale.duration = SCROLL_DURATION;
			tweenScale.ignoreTimeScale = true;
			tweenScale.enabled = true;
		}
	}

	/// <summary>
	/// Activates or deactivates every recorded page effect; null entries are skipped.
	/// </summary>
	public void SetEffectUI(bool isVisible)
	{
		foreach (GameObject value in _effectUIList.Values)
		{
			if (!(null == value))
			{
				value.SetActive(isVisible);
			}
		}
	}

	/// <summary>
	/// Sets the effects of pages 1 to 3 to Idle.
	/// </summary>
	private void AllOffEffect()
	{
		for (int i = 1; i <= 3; i++)
		{
			PlayEffect(i, "Idle");
		}
	}

	/// <summary>
	/// Plays an Animator state on a page effect, skipping missing or inactive effects; "unlock_00"
	/// is played as "Idle".
	/// </summary>
	private void PlayEffect(int index, string name)
	{
		if (!_effectUIList.ContainsKey(index))
		{
			return;
		}
		if (!_effectUIList[index].activeInHierarchy)
		{
			return;
		}
		if (name.Equals("unlock_00"))
		{
			name = "Idle";
		}
		Animator componentInChildren = _effectUIList[index].GetComponentInChildren<Animator>();
		if (null != componentInChildren)
		{
			componentInChildren.Play(name);
		}
	}
}
