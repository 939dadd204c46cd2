/*
 * Shows up to three beginner achievements that are enabled and not yet complete, taken from the
 * achievement table in key order, and closes itself once all are complete. Each slot's button
 * carries the achievement key. Clicking a slot opens an NPC guide with the achievement's text and
 * whether its reward can be collected. ShowEffectAndUpdateData hides the matching slot, places a
 * one-off effect at its spot, and arms Update. About one second later Update redraws the slots and
 * clears the flag.
 */
using ValtaNix;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BeginnerAchievementDlg : UIForm
{
	public class AchievementBasicCtrl
	{
		public GameObject _go;

		public UIButtonEx _button;

		public UISprite _spriteIcon;

		public UILabel _labelAchievement;

		public GameObject _goRewardCash;
	}

	private const int MAX_CONTENT = 3;

	private UIGrid _grid;

	private Dictionary<int, BeginnerAchievementDlg.AchievementBasicCtrl> _ctrlList = new Dictionary<int, BeginnerAchievementDlg.AchievementBasicCtrl>();

	/// <summary>
	/// Set by ShowEffectAndUpdateData and cleared by Open or by Update after the delay; while
	/// false, Update does nothing.
	/// </summary>
	private bool _isShowEffect;

	private GameObject _goEffectPrefab;

	private Color COLOR_KEY_WHITE = new Color(0.92f, 1f, 0.72f);

	private Color COLOR_KEY_GREEN = new Color(0f, 1f, 0.47f);

	/// <summary>
	/// Time the effect started; held at DateTime.MaxValue whenever no effect is pending.
	/// </summary>
	private DateTime lastUpdated = DateTime.MaxValue;

	public override void BindUIControls()
	{
		this._ctrlList.Clear();
		this.BindControl<UIGrid>(base.UIObject.transform, ref this._grid, "BeginnerGrid", 0);
		for (int i = 0; i < 3; i++)
		{
			string text = (i + 1).ToString();
			string text2 = string.Format("RewardGet_Button{0}", (i + 1).ToString());
			string text3 = string.Format("Sprite_Icon{0}", (i + 1).ToString());
			string text4 = "Notice";
			string text5 = string.Format("Label_AchievementText{0}", (i + 1).ToString());
			string text6 = "Label_RewardCash";
			// Slots are child objects named "1", "2", "3" under the grid. A missing child leaves
			// its index out of _ctrlList.
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(this._grid.transform, text);
			if (!(null == childNoRecursive))
			{
				BeginnerAchievementDlg.AchievementBasicCtrl achievementBasicCtrl = new BeginnerAchievementDlg.AchievementBasicCtrl();
				achievementBasicCtrl._go = childNoRecursive.gameObject;
				this.BindControl<UIButtonEx>(childNoRecursive, ref achievementBasicCtrl._button, text2, 0);
				this.BindControl<UISprite>(achievementBasicCtrl._button.transform, ref achievementBasicCtrl._spriteIcon, text3, 0);
				this.BindControl<UILabel>(childNoRecursive, ref achievementBasicCtrl._labelAchievement, text5, 0);
				NTextKeyForUILabel component = achievementBasicCtrl._labelAchievement.GetComponent<NTextKeyForUILabel>();
				if (null != component)
				{
					// DestroyImmediate removes the text-key component right away rather than at
					// frame end, before any text is set in UpdateData.
					UnityEngine.Object.DestroyImmediate(component);
				}
				Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(childNoRecursive, text6);
				if (null != childNoRecursive2)
				{
					achievementBasicCtrl._goRewardCash = childNoRecursive2.gameObject;
				}
				this._ctrlList.Add(i, achievementBasicCtrl);
			}
		}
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
		this.UpdateData();
		this.lastUpdated = DateTime.MaxValue;
		this._isShowEffect = false;
	}

	public override void Update()
	{
		if (!this._isShowEffect)
		{
			return;
		}
		long ticks = DateTime.Now.Ticks;
		long ticks2 = this.lastUpdated.Ticks;
		// Ticks divided by 10000 gives milliseconds, so the redraw waits until 1000 ms after
		// lastUpdated, e.g. an effect started at 5000 ms redraws at or after 6000 ms.
		if (ticks / 10000L < ticks2 / 10000L + 1000L)
		{
			return;
		}
		this.UpdateData();
		this.lastUpdated = DateTime.MaxValue;
		this._isShowEffect = false;
	}

	public void UpdateData()
	{
		if (NrTSingleton<CAchievementBasic>.Instance.IsAllComplete())
		{
			UIFormManager.Instance.CloseUIForm<BeginnerAchievementDlg>(string.Empty);
			return;
		}
		this.HideAllCtrl();
		int num = 0;
		// Stops after three shown slots; num only advances for achievements that are enabled,
		// incomplete and present in the table, so skipped keys leave no gaps.
		foreach (int current in NrTSingleton<TableAchievementBasic>.Instance.GetKeys())
		{
			if (num == 3)
			{
				break;
			}
			bool flag = NrTSingleton<CAchievementBasic>.Instance.IsEnable(current);
			if (flag)
			{
				bool flag2 = NrTSingleton<CAchievementBasic>.Instance.IsComplete(current);
				if (!flag2)
				{
					bool flag3 = NrTSingleton<CAchievementBasic>.Instance.CanGetReward(current);
					NrAchievementBasic nrAchievementBasic = NrTSingleton<TableAchievementBasic>.Instance.Get(current);
					if (nrAchievementBasic != null)
					{
						this._ctrlList[num]._button.data = current;
						this._ctrlList[num]._spriteIcon.spriteName = nrAchievementBasic.ButtonIcon;
						this._ctrlList[num]._labelAchievement.text = nrAchievementBasic.Title;
						this._ctrlList[num]._labelAchievement.Invalidate(true);
						// An achievement whose reward can be collected shows the reward-cash
						// object in place of its title.
						this._ctrlList[num]._labelAchievement.gameObject.SetActive(!flag3);
						this._ctrlList[num]._goRewardCash.SetActive(flag3);
						this._ctrlList[num]._go.SetActive(true);
						num++;
					}
				}
			}
		}
	}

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
		// The cast expects the int key stored by UpdateData; a null data value would throw here.
		int num = (int)UIButtonEx.current.data;
		NrAchievementBasic nrAchievementBasic = NrTSingleton<TableAchievementBasic>.Instance.Get(num);
		if (nrAchievementBasic == null)
		{
			return;
		}
		bool flag = NrTSingleton<CAchievementBasic>.Instance.CanGetReward(num);
		NpcGuideDlg uIForm = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm)
		{
			string message = NTextManager.Instance.GetText(nrAchievementBasic.TextGroup, nrAchievementBasic.FirstKey, string.Empty);
			uIForm.SetMessageType4(message, num, flag);
			uIForm.Open();
		}
	}

	public void ShowEffectAndUpdateData(int kind)
	{
		// Only one effect instance exists at a time; the previous one is destroyed before a new
		// one is made.
		if (null != this._goEffectPrefab)
		{
			this._goEffectPrefab.SetActive(false);
			UnityEngine.Object.DestroyImmediate(this._goEffectPrefab);
		}
		GameObject gameObject = null;
		Vector3 position = new Vector3(0f, 0f, 0f);
		for (int i = 0; i < 3; i++)
		{
			// Accesses _ctrlList[0..2] directly, so all three slots must have been bound; slots
			// never filled keep null data and are skipped.
			if (this._ctrlList[i]._button.data != null)
			{
				if (kind == (int)this._ctrlList[i]._button.data)
				{
					gameObject = this._ctrlList[i]._go;
					position = this._ctrlList[i]._button.transform.position;
					position.x /= 360f;
					// The y position is derived from the slot's grid row and the grid's local
					// offset rather than the button's world y, and is divided by 360 like x.
					position.y = -((float)i * this._grid.cellHeight - this._grid.transform.localPosition.y) / 360f;
					gameObject.SetActive(false);
				}
			}
		}
		if (null == gameObject)
		{
			return;
		}
		string path = "Prefabs/Effects/eff_ui_beginnerachievement";
		UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
		if (null == obj)
		{
			return;
		}
		this._goEffectPrefab = (UnityEngine.Object.Instantiate(obj) as GameObject);
		if (null == this._goEffectPrefab)
		{
			return;
		}
		this._goEffectPrefab.transform.position = position;
		this._goEffectPrefab.transform.parent = base.UIObject.transform;
		this._goEffectPrefab.SetActive(true);
		this.lastUpdated = DateTime.Now;
		this._isShowEffect = true;
	}
}
