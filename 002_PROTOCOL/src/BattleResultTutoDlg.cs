/*
 * Shows the end-of-battle result panel: a victory or defeat title, the destroy rate, the cash
 * reward, and an image and tip looked up from the quest kind. SetUI should run before Open,
 * because Open picks the victory or defeat effect from the result stored by SetUI and reads the
 * quest kind from the same stored info. Open spawns the effect and Close destroys it. The close
 * button moves the game to the territory stage.
 */
using System;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using Teldetec.Framework.Stage;

public class BattleResultTutoDlg : UIForm
{
	private UISprite _spriteVictory;
	private UISprite _spriteDefeat;
	private UILabel _labelDestroy;

	private UISprite _spriteJade;
	private UILabel _labelJadeNum;
	private UILabel _labelTip;
	private UISprite _spriteImage;

	private UIButton _buttonClose;

	public class UIInfo
	{
		public int DestroyRate = 0;
		public bool IsComplete = false;
		public int Cash = 0;
		public int Star = 0;
        public string QuestKind = string.Empty;
	}

	/// <summary>
	/// Result passed to SetUI; while it is null, Open leaves the quest image and tip untouched.
	/// </summary>
	private UIInfo _uiInfo = null;
	/// <summary>
	/// True when the destroy rate is at least 100, for example 100 gives a win and 99 gives a
	/// defeat.
	/// </summary>
	private bool _isWin = false;

	public override void BindUIControls ()
	{
		Transform trBattleResult = NkUtil.GetChildNoRecursive(UIObject.transform, "0BattleResult");
		if( null != trBattleResult)
		{
			BindControl<UISprite>(trBattleResult, ref this._spriteVictory, "Sprite_Victory_Text");
			BindControl<UISprite>(trBattleResult, ref this._spriteDefeat, "Sprite_Defeat_Text");
		}

		Transform Info = NkUtil.GetChildNoRecursive(UIObject.transform, "Info");
		if( null != Info)
		{
			Transform trDestroyRate = NkUtil.GetChildNoRecursive(Info, "1DestroyRate");
			if( null != trDestroyRate)
			{
				BindControl<UILabel>(trDestroyRate, ref this._labelDestroy, "Label_Destroy");
			}

			Transform trReward = NkUtil.GetChildNoRecursive(Info, "2Reward");
			if( null != trReward)
			{
				Transform trJade = NkUtil.GetChildNoRecursive(trReward, "2-1RewardJade");
				if( null != trJade)
				{
					BindControl(trJade, ref _spriteJade, "Sprite_Jade");
					BindControl(trJade, ref _labelJadeNum, "Label_JadeNum");
				}

				Transform trImage = NkUtil.GetChildNoRecursive(trReward, "2-2Image");
				if( null != trImage)
				{
					BindControl(trImage, ref _labelTip, "Label_Tip");
					// Cleared at bind time so the tip stays blank unless Open finds an image entry
					// for the quest kind.
					_labelTip.text = string.Empty;

					BindControl(trImage, ref _spriteImage, "Sprite_Image");
				}
			}

		}



		BindControl<UIButton>(UIObject.transform, ref this._buttonClose, "CloseButton");

	}
	
	public override void BindUIEvents ()
	{
		BindEvent(_buttonClose, (EventDelegate.Callback)OnClickClose);
        
	}

	#region Handle Info

	private GameObject m_OpenEffect = null;

	public override void Open ()
	{
		base.Open ();
        // Starts the 200 ms throttle in Update from the moment of opening.
        lastUpdated = System.DateTime.Now;
		// Spawns the victory or lose effect chosen by _isWin, so SetUI must already have run.
		OpenEffectRender();

		if (_uiInfo != null)
		{
			NrQuestImage nrQuestImage = NrTSingleton<TableQuestImage>.Instance.Get(_uiInfo.QuestKind);
			if (nrQuestImage != null)
			{
				_spriteImage.spriteName = nrQuestImage.QuestImage;

				string questText = ValtaNix.NTextManager.Instance.GetText("Interface", nrQuestImage.QuestTextKey, string.Empty);
				_labelTip.text = questText;
			}
		}
	}


    private System.DateTime lastUpdated;

    public override void Update()
    {
        if (false == UIObject.gameObject.activeInHierarchy)
            return;

        // Both times are converted to whole milliseconds so they can be compared against the 200
        // ms interval.
        long lCurTicks = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        long lLastTicks = lastUpdated.Ticks / TimeSpan.TicksPerMillisecond;

        if (lCurTicks < lLastTicks + 200)
            return;

        lastUpdated = System.DateTime.Now;

        // Invalidates the destroy label at most about five times a second, and only while the form
        // is active in the hierarchy.
        _labelDestroy.Invalidate(true);
    }

	public override void Close ()
	{
		base.Close ();

		// Removes the effect instance created by OpenEffectRender in Open.
		UnityEngine.Object.Destroy(m_OpenEffect);
	}
	
	public override void Hide ()
	{
		base.Hide ();
	}
	
	public override void Show ()
	{
		base.Show();
	}
	
	public bool IsShow()
	{
		if(null == UIObject)
			return false;
		
		return UIObject.activeInHierarchy;
	}
	
	void OnClickClose()
	{
		Close();
		// Closes this form first, then reserves the move to the territory stage.
		StageSystem.ReserveMoveStage(new TerritoryStage());
	}
	
	#endregion

	public void SetUI(UIInfo uiInfo)
	{
		bool isWin = true;

		// 메모리 문제로 공격 로딩창 닫고 시작.
		UIFormManager.Instance.CloseUIForm<AttackMainDlg>(string.Empty);

		// 승패를 가름.
		if (uiInfo == null)
			return;

		_uiInfo = uiInfo;
		_isWin = 100 <= uiInfo.DestroyRate ? true : false;

		if (uiInfo.DestroyRate < 100)
		{
			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, _isWin?"ETC/UI_SFX_WIN":"ETC/UI_SFX_LOSE", AudioManager.ePlayType.FORCE);
		}


		// 승패에 따른 처리 진행.
		_spriteVictory.gameObject.SetActive(isWin == _isWin);
		_spriteDefeat.gameObject.SetActive(!_isWin);


		// N0 adds group separators and drops decimals, for example 12345 becomes "12,345".
		_labelJadeNum.text = string.Format("{0:N0}", uiInfo.Cash);

		_labelDestroy.text = string.Format("{0:N0}", uiInfo.DestroyRate);


	}

	
	private void OpenEffectRender()
	{
		string strPrefabsUrl = "Prefabs/Effects/";
		if (_isWin)
		{
			strPrefabsUrl += "eff_ui_victory";
		}
		else
		{
			strPrefabsUrl += "eff_ui_lose";
		}
		
		// Places the effect at the victory title's position, even when the defeat effect is
		// chosen.
		Vector3 pos = _spriteVictory.transform.position;
		
		GameObject root = InstantObjectManager.GetRoot();
		
		GameObject prefab = TsLoaderManager.Instance.Load_Object(strPrefabsUrl, TsLoadRequest.LoadType.None);
		// The instance is kept in m_OpenEffect so Close can destroy it.
		m_OpenEffect = UnityEngine.Object.Instantiate(prefab) as GameObject;
		m_OpenEffect.transform.parent = root.transform;
		m_OpenEffect.transform.position = pos;
		m_OpenEffect.SetActive(true);
	}
}
