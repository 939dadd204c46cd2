/*
 * Shows up to three beginner PvP achievements that are enabled but not yet complete, one per slot
 * with an icon, a title and a reward marker. BindUIControls collects the slot widgets into
 * _ctrlList and BindUIEvents wires each slot button to OnClickRewardGet. UpdateData fills the
 * slots from the achievement table, and closes the dialog once every achievement is complete.
 * ShowEffectAndUpdateData hides the slot holding a given id, spawns an effect there and sets a
 * timer; Update_ShowEffect refreshes the slots about one second later. Start may shift the dialog
 * left, and m_bStartAniPlay tweens it back.
 */
using Teldetec.Framework.Stage;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BeginnerPvPAchievementDlg : UIForm
{
	/// <summary>
	/// Widgets of one slot; _goRewardCash stays null when the slot has no "Label_RewardCash" child.
	/// </summary>
	public class PvPAchievementBasicCtrl
	{
		public GameObject _go;

		public UIButtonEx _button;

		public UISprite _spriteIcon;

		public UILabel _labelAchievement;

		public GameObject _goRewardCash;
	}

	private const int MAX_CONTENT = 3;

	private UIGrid _grid;

	private UISprite _spriteBg;

	private bool _isShowEffect;

	private GameObject _goEffectPrefab;

	/// <summary>
	/// Keyed by slot index 0 to 2; a slot whose child transform is missing gets no entry.
	/// </summary>
	private Dictionary<int, BeginnerPvPAchievementDlg.PvPAchievementBasicCtrl> _ctrlList = new Dictionary<int, BeginnerPvPAchievementDlg.PvPAchievementBasicCtrl>();

	/// <summary>
	/// Holds DateTime.MaxValue while no refresh is pending; ShowEffectAndUpdateData sets it to the
	/// current time.
	/// </summary>
	private DateTime lastUpdated = DateTime.MaxValue;

	/// <summary>
	/// Set from outside; Update_AniPlay reads it once and clears it.
	/// </summary>
	public bool m_bStartAniPlay;

	/// <summary>
	/// Keyed by GameObject name; holds the resting localPosition recorded before Start offsets the
	/// object.
	/// </summary>
	private Dictionary<string, Vector3> Dic_TargetOriginPos = new Dictionary<string, Vector3>();

	private Color COLOR_KEY_WHITE = new Color(0.92f, 1f, 0.72f);

	private Color COLOR_KEY_GREEN = new Color(0f, 1f, 0.47f);

	public override void BindUIControls()
	{
		// Clearing first lets the binding run again without Add throwing on keys that already
		// exist.
		this._ctrlList.Clear();
		base.BindControl<UIGrid>(base.UIObject.transform, ref this._grid, "BeginnerGrid", 0);
		int i = 0;
		// A missing child only advances i, so the key always matches the child name: child "2"
		// maps to key 1.
		while (i < 3)
		{
			string childName = (i + 1).ToString();
			string buttonName = string.Format("RewardGet_Button{0}", (i + 1).ToString());
			string iconName = string.Format("Sprite_Icon{0}", (i + 1).ToString());
			string achievementName = "Notice";
			string labelName = string.Format("Label_AchievementText{0}", (i + 1).ToString());
			string cashName = "Label_RewardCash";
			Transform childTrans = NkUtil.GetChildNoRecursive(this._grid.transform, childName);
			if (null == childTrans)
			{
				i++;
			}
			else
			{
				BeginnerPvPAchievementDlg.PvPAchievementBasicCtrl ctrl = new BeginnerPvPAchievementDlg.PvPAchievementBasicCtrl();
				ctrl._go = childTrans.gameObject;
				base.BindControl<UIButtonEx>(childTrans, ref ctrl._button, buttonName, 0);
				base.BindControl<UISprite>(ctrl._button.transform, ref ctrl._spriteIcon, iconName, 0);
				base.BindControl<UILabel>(childTrans, ref ctrl._labelAchievement, labelName, 0);
				// Any NTextKeyForUILabel component is removed at once, leaving the label text to
				// UpdateData.
				NTextKeyForUILabel component = ctrl._labelAchievement.GetComponent<NTextKeyForUILabel>();
				if (null != component)
				{
					UnityEngine.Object.DestroyImmediate(component);
				}
				Transform rewardTrans = NkUtil.GetChildNoRecursive(childTrans, cashName);
				if (null != rewardTrans)
				{
					ctrl._goRewardCash = rewardTrans.gameObject;
				}
				this._ctrlList.Add(i, ctrl);
				i++;
			}
		}
		base.BindControl<UISprite>(base.UIObject.transform, ref this._spriteBg, "Sprite_Bg", 0);
	}

	public override void BindUIEvents()
	{
		for (int i = 0; i < 3; i++)
		{
			if (this._ctrlList.ContainsKey(i))
			{
				base.BindEvent(this._ctrlList[i]._button, new EventDelegate.Callback(this.OnClickRewardGet));
			}
		}
	}

	public override void Open()
	{
		base.Open();
		// An effect left from an earlier showing is destroyed, and the timer is reset after the
		// refresh so no delayed refresh fires.
		if (null != this._goEffectPrefab)
		{
			this._goEffectPrefab.SetActive(false);
			UnityEngine.Object.DestroyImmediate(this._goEffectPrefab);
		}
		this.UpdateData();
		this.lastUpdated = DateTime.MaxValue;
		this._isShowEffect = false;
		// Outside the story dungeon scene the panel depth is set to 6.
		if (Scene.CurScene != Scene.Type.STORYDUNGEON)
		{
			UIPanel component = base.UIObject.GetComponent<UIPanel>();
			if (null != component)
			{
				component.depth = 6;
			}
		}
	}

	public override void Update()
	{
		this.Update_AniPlay();
		this.Update_ShowEffect();
	}

	private void Update_ShowEffect()
	{
		if (!this._isShowEffect)
		{
			return;
		}
		// Ticks are 100 ns, so dividing by 10000 gives milliseconds; an effect started at 5000 ms
		// triggers the refresh on the first frame at 6000 ms or later.
		long now = DateTime.Now.Ticks / 10000L;
		long past = this.lastUpdated.Ticks / 10000L;
		if (now < past + 1000L)
		{
			return;
		}
		this.UpdateData();
		this.lastUpdated = DateTime.MaxValue;
		this._isShowEffect = false;
	}

	public void UpdateData()
	{
		// When every achievement is complete the dialog closes and the slots are left as they are.
		if (NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete())
		{
			UIFormManager.Instance.CloseUIForm<BeginnerPvPAchievementDlg>(string.Empty);
			return;
		}
		this.HideAllCtrl();
		int index = 0;
		List<int> keys = new List<int>(NrTSingleton<TablePvPAchievementBasic>.Instance.GetKeys());
		for (int i = 0; i < keys.Count; i++)
		{
			// Slots fill in table key order, counting only shown entries: with keys 10, 11, 12, 13
			// and 11 complete, the slots get 10, 12 and 13.
			if (index == 3)
			{
				break;
			}
			int id = keys[i];
			bool isDone = NrTSingleton<CPvPAchievementBasic>.Instance.IsEnable(id);
			if (isDone)
			{
				bool isComplete = NrTSingleton<CPvPAchievementBasic>.Instance.IsComplete(id);
				if (!isComplete)
				{
					bool isReward = NrTSingleton<CPvPAchievementBasic>.Instance.CanGetReward(id);
					NrPvPAchievementBasic item = NrTSingleton<TablePvPAchievementBasic>.Instance.Get(id);
					if (item != null)
					{
						// The achievement id stored here is read back by OnClickRewardGet and
						// ShowEffectAndUpdateData.
						this._ctrlList[index]._button.data = id;
						this._ctrlList[index]._spriteIcon.spriteName = item.ButtonIcon;
						this._ctrlList[index]._labelAchievement.text = item.Title;
						this._ctrlList[index]._labelAchievement.Invalidate(true);
						// Either the title or the reward marker is shown, depending on whether the
						// reward can be claimed.
						this._ctrlList[index]._labelAchievement.gameObject.SetActive(!isReward);
						this._ctrlList[index]._goRewardCash.SetActive(isReward);
						this._ctrlList[index]._go.SetActive(true);
						index++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Only visibility is reset; each button keeps the id last stored in its data.
	/// </summary>
	private void HideAllCtrl()
	{
		for (int i = 0; i < 3; i++)
		{
			if (this._ctrlList.ContainsKey(i))
			{
				this._ctrlList[i]._labelAchievement.gameObject.SetActive(false);
				this._ctrlList[i]._goRewardCash.SetActive(false);
				this._ctrlList[i]._go.SetActive(false);
			}
		}
	}

	private void OnClickRewardGet()
	{
		// UIButtonEx.current is the clicked button, and its data holds the id set in UpdateData.
		int id = (int)UIButtonEx.current.data;
		NrPvPAchievementBasic single = NrTSingleton<TablePvPAchievementBasic>.Instance.Get(id);
		if (single == null)
		{
			return;
		}
		bool isReward = NrTSingleton<CPvPAchievementBasic>.Instance.CanGetReward(id);
		NpcGuideDlg uIForm = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm)
		{
			// The guide dialog gets the row's text, the id and the reward flag; if the form is not
			// found, nothing happens.
			string msg = ValtaNix.NTextManager.Instance.GetText(single.TextGroup, single.FirstKey, string.Empty);
			uIForm.SetMessageType4(msg, id, isReward);
			uIForm.Open();
		}
	}

	public void ShowEffectAndUpdateData(int kind)
	{
		if (null != this._goEffectPrefab)
		{
			this._goEffectPrefab.SetActive(false);
			UnityEngine.Object.DestroyImmediate(this._goEffectPrefab);
		}
		GameObject target = null;
		Vector3 effectPos = new Vector3(0f, 0f, 0f);
		for (int i = 0; i < 3; i++)
		{
			if (this._ctrlList[i]._button.data != null)
			{
				// kind is matched against the achievement id stored in each slot button; slots
				// never filled have null data and are skipped.
				if (kind == (int)this._ctrlList[i]._button.data)
				{
					target = this._ctrlList[i]._go;
					effectPos = this._ctrlList[i]._button.transform.position;
					effectPos.x /= 360f;
					// For cellHeight 100, row i = 1 and a grid local y of 50, y = -(100 - 50) /
					// 360 ≈ -0.139.
					effectPos.y = -(this._grid.cellHeight * (float)i - this._grid.transform.localPosition.y) / 360f;
					target.SetActive(false);
				}
			}
		}
		// With no matching slot, no effect is spawned and no refresh is scheduled.
		if (null == target)
		{
			return;
		}
		string path = "Prefabs/Effects/eff_ui_beginnerachievement";
		UnityEngine.Object original = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
		if (null == original)
		{
			return;
		}
		this._goEffectPrefab = (UnityEngine.Object.Instantiate(original) as GameObject);
		if (null == this._goEffectPrefab)
		{
			return;
		}
		this._goEffectPrefab.transform.position = effectPos;
		// The parent is assigned after the position, and Transform.parent keeps the world position
		// by default.
		this._goEffectPrefab.transform.parent = base.UIObject.transform;
		this._goEffectPrefab.SetActive(true);
		this.lastUpdated = DateTime.Now;
		this._isShowEffect = true;
	}

	/// <summary>
	/// Dictionary.Add throws if an object with the same name was already recorded.
	/// </summary>
	private void Init_Ani_Position_UI(GameObject gameObj, Vector3 newInitPos)
	{
		Vector3 _destPos = gameObj.transform.localPosition;
		this.Dic_TargetOriginPos.Add(gameObj.name, _destPos);
		Vector3 NewInitPos = _destPos + newInitPos;
		gameObj.transform.localPosition = NewInitPos;
	}

	private void Start()
	{
		QuestSelectDlg questform = UIFormManager.Instance.GetUIForm<QuestSelectDlg>("QuestSelect_New7", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// The dialog starts 300 units to the left only while QuestSelectDlg is inactive in the
		// hierarchy.
		if (!questform.gameObject.activeInHierarchy)
		{
			this.Init_Ani_Position_UI(base.UIObject, new Vector3(-300f, 0f, 0f));
		}
	}

	private void Update_AniPlay()
	{
		if (!this.m_bStartAniPlay)
		{
			return;
		}
		this.m_bStartAniPlay = false;
		// Delay 0.1 s, duration 0.5 s, no finish callback.
		this.Init_AniPlay_UI(base.UIObject, 0.1f, 0.5f, null);
	}

	private void Init_AniPlay_UI(GameObject Tween_GameObject, float Delay, float duration, EventDelegate.Callback a_eventdelegate)
	{
		// Returns when Start recorded no origin, so an unshifted dialog never tweens.
		if (!this.Dic_TargetOriginPos.ContainsKey(Tween_GameObject.name))
		{
			return;
		}
		TweenPosition tp = Tween_GameObject.GetComponent<TweenPosition>();
		if (null != tp)
		{
			// An existing tween is destroyed and a new one added, so each request starts from
			// fresh settings.
			UnityEngine.Object.DestroyImmediate(tp);
		}
		tp = Tween_GameObject.AddComponent<TweenPosition>();
		if (null != tp)
		{
			Vector3 _originPos = Tween_GameObject.transform.localPosition;
			tp.method = UITweener.Method.EaseInOut;
			tp.delay = Delay;
			tp.from = _originPos;
			// The tween plays once, EaseInOut, from the current position back to the recorded
			// origin, ignoring time scale.
			tp.to = this.Dic_TargetOriginPos[Tween_GameObject.name];
			tp.style = UITweener.Style.Once;
			tp.duration = duration;
			tp.ignoreTimeScale = true;
			if (a_eventdelegate != null)
			{
				EventDelegate.Add(tp.onFinished, a_eventdelegate, true);
			}
			tp.enabled = true;
		}
	}
}
