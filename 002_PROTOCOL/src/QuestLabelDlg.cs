/*
 * Drives a caption overlay made of seven panel groups, of which each SetLabelTypeN call leaves
 * only its own group active. BindUIControls looks up each group and its widgets and keeps the fade
 * curves authored on the prefab tweens. BindUIEvents wires both Next buttons to QuestManager's
 * TutorialInfo.DoTutorial. SetLabel dispatches on eQuestLabelType to one SetLabelTypeN. That
 * method writes its text, restarts fade or slide tweens and picks a sprite by kind. Types 2 to 7
 * share _strPrev, so an unchanged message does not restart its fade.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestLabelDlg : UIForm
{
	public enum eQuestLabelType
	{
		TYPE_QUEST_0,
		TYPE_WITH_BUILDING,
		TYPE_WITH_UNIT,
		TYPE_WITH_MENU,
		TYPE_WITH_SELECT_BUILDING,
		TYPE_DEFAULT,
		TYPE_SHILD_TIME_INFO_FRAME,
	}
	GameObject	_goQuest0						= null;
	UILabel		_labelQuest0From				= null;
	UILabel		_labelQuest0Contents			= null;

	GameObject	_goWithBuilding					= null;
	GameObject	_goWithMenuBtn					= null;
	UISprite	_spriteMenuBtn					= null;
	GameObject	_goWithUnitBtn					= null;
	GameObject	_goWithSelectBuildingBtn		= null;
	UISprite	_spriteUseCash					= null;
	UISprite	_spriteBuildOk					= null;

	GameObject	_goDefault						= null;
	UILabel		_labelDefault					= null;
	UIButtonEx	_buttonDefaultNext				= null;

	GameObject	_goShieldTimeInfoFrame			= null;
	UILabel		_labelShieldTimeInfoFrame				= null;
	UIButtonEx	_buttonShieldTimeInfoFrame				= null;
	UILabel		_labelOnlineShieldTimeNum				= null;
	UILabel		_labelOnLineShieldTimeText				= null;

	AnimationCurve _animationCurveContents	= null;
	AnimationCurve _animationCurveFrom		= null;
	AnimationCurve _animationDefault		= null;

	/// <summary>
	/// Sprites keyed by the kind value that SetLabelType2 and SetLabelType3 compare against. Only
	/// the sprite whose key equals kind is shown.
	/// </summary>
	Dictionary<int,UISprite> _goWithBuildingList	= new Dictionary<int, UISprite>();
	Dictionary<int,UISprite> _goWithUnitBtnList		= new Dictionary<int, UISprite>();

	/// <summary>
	/// Holds the last message shown by types 2 to 7. A call with the same text skips restarting the
	/// fade.
	/// </summary>
	string	_strPrev = string.Empty;

	/// <summary>
	/// Starts at -10 so the first Update already passes the one-second check.
	/// </summary>
	float	m_latest_update = -10.0f;

	public override void BindUIControls()
	{
		// All seven groups must be bound here before any SetLabelTypeN call, because each of those
		// calls toggles every group root.
		SetControlQuest0();
		SetControlWithBuilding();
		SetControlWithMenuBtn();
		SetControlWithUnitBtn();
		SetControlWithSelectBuildingBtn();
		SetControlDefault();
		SetControlShieldTimeInfoFrame();
	}

	public override void BindUIEvents()
	{
		// Both Next buttons share OnClickNext, so the Default frame and the shield frame advance
		// the same way.
		BindEvent(_buttonDefaultNext, OnClickNext);
		BindEvent(_buttonShieldTimeInfoFrame, OnClickNext);
	}
	public override void Init()
	{
	}
	public override void SetControl()
	{
	}
	public override void Update()
	{
		// Returns until Time.time is more than one second past the last stamp, and then only
		// refreshes the stamp. With a stamp of 5.0, a call at 5.8 returns and a call at 6.1 stamps
		// 6.1.
		if ( m_latest_update + 1.0f >= Time.time )
			return;

		m_latest_update = Time.time;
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


	void SetControlQuest0()
	{
		Transform objRoot = NkUtil.GetChildNoRecursive( UIObject.transform, "Quest_0" );
		_goQuest0 = objRoot.gameObject;
	
		BindControl<UILabel>(objRoot, ref _labelQuest0Contents,"Label_Contents");
		BindControl<UILabel>(objRoot, ref _labelQuest0From,"Label_From");

		TweenAlpha tween = null;
			
		// The curves authored on the prefab tweens are captured once here. SetTweenAlpha later
		// destroys those tween components, so these stored curves are what later fades reuse.
		tween = _labelQuest0Contents.GetComponent<TweenAlpha>();
		if ( null != tween )
			_animationCurveContents = tween.animationCurve;

		tween = _labelQuest0From.GetComponent<TweenAlpha>();
		if ( null != tween )
			_animationCurveFrom = tween.animationCurve;
	}
	void SetControlWithBuilding()
	{
		// Cleared first because Dictionary.Add throws on a key that is already present, which
		// would happen if binding ran twice.
		_goWithBuildingList.Clear();

		Transform objRoot = NkUtil.GetChildNoRecursive( UIObject.transform, "withBuilding" );
		_goWithBuilding = objRoot.gameObject;

		UISprite spr = null;

		// spr is reused through ref, and each Add stores whatever BindControl leaves in it for
		// that child name. A kind other than 4, 10, 15 or 0 hides all four sprites in
		// SetLabelType2.
		BindControl<UISprite>(objRoot, ref spr, "SpriteImage_warehouse");
		_goWithBuildingList.Add(4, spr);

		BindControl<UISprite>(objRoot, ref spr, "SpriteImage_barrack");
		_goWithBuildingList.Add(10, spr);

		BindControl<UISprite>(objRoot, ref spr, "SpriteImage_palace");
		_goWithBuildingList.Add(15, spr);

		BindControl<UISprite>(objRoot, ref spr, "SpriteImage_farm");
		_goWithBuildingList.Add(0, spr);
	}
	void SetControlWithMenuBtn()
	{
		Transform objRoot = NkUtil.GetChildNoRecursive( UIObject.transform, "withMenuBtn" );
		_goWithMenuBtn = objRoot.gameObject;
		BindControl<UISprite>( objRoot, ref _spriteMenuBtn, "SpriteImage");
	}
	void SetControlWithUnitBtn()
	{
		_goWithUnitBtnList.Clear();

		Transform objRoot = NkUtil.GetChildNoRecursive( UIObject.transform, "withUnitBtn" );
		_goWithUnitBtn = objRoot.gameObject;

		UISprite spr = null;

		BindControl<UISprite>(objRoot, ref spr, "Sprite_Port1004");
		_goWithUnitBtnList.Add(1004, spr);

		BindControl<UISprite>(objRoot, ref spr, "Sprite_Port1005");
		_goWithUnitBtnList.Add(1005, spr);

		BindControl<UISprite>(objRoot, ref spr, "Sprite_Port1017");
		_goWithUnitBtnList.Add(1017, spr);

		BindControl<UISprite>(objRoot, ref spr, "Sprite_Port1018");
		_goWithUnitBtnList.Add(1018, spr);
	}

	/// <summary>
	/// Replaces any TweenAlpha on go with a fresh one, so settings and onFinished callbacks from an
	/// earlier call never carry over. DestroyImmediate removes the old component before
	/// AddComponent instead of at the end of the frame. ignoreTimeScale keeps the fade running when
	/// Time.timeScale changes, and the callback is added as one-shot.
	/// </summary>
	void SetTweenAlpha(GameObject go, AnimationCurve animationCurve, float from, float to, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if ( null != tween )
			GameObject.DestroyImmediate(tween);

		tween = go.AddComponent<TweenAlpha>();
		if ( null != tween )
		{
			tween.animationCurve = animationCurve;
			tween.from = from;
			tween.to = to;
			tween.style = style;
			tween.duration = duration;
			tween.ignoreTimeScale = true;
			
			if ( null != eventDelegate )
				EventDelegate.Add( tween.onFinished, eventDelegate, true );
		
			tween.enabled = true;
		}
	}

	/// <summary>
	/// Uses the same replace-then-configure steps as SetTweenAlpha, here for position. The old
	/// TweenPosition is removed at once, so only the new from/to path moves go.
	/// </summary>
	void SetTweenPos(GameObject go, Vector3 vFrom, Vector3 vTo, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>();
		if ( null != tween )
			GameObject.DestroyImmediate(tween);

		tween = go.AddComponent<TweenPosition>();
		if ( null != tween )
		{
			tween.from = vFrom;
			tween.to = vTo;
			tween.style = style;
			tween.duration = duration;
			tween.ignoreTimeScale = true;

			if ( null != eventDelegate )
				EventDelegate.Add( tween.onFinished, eventDelegate, true );

			tween.enabled = true;
		}
	}

	void SetControlWithSelectBuildingBtn()
	{
		Transform objRoot = NkUtil.GetChildNoRecursive( UIObject.transform, "withSelectBuildingBtn" );
		_goWithSelectBuildingBtn = objRoot.gameObject;

		BindControl<UISprite>(objRoot, ref _spriteUseCash, "SpriteImage_UseCash");
		BindControl<UISprite>(objRoot, ref _spriteBuildOk, "SpriteImage_Ok");
	}

	void SetControlDefault()
	{
		Transform objRoot = NkUtil.GetChildNoRecursive( UIObject.transform, "Default" );
		_goDefault = objRoot.gameObject;

		BindControl<UILabel>(objRoot, ref _labelDefault,"Label");

		TweenAlpha tween = null;

		tween = _labelDefault.GetComponent<TweenAlpha>();
		if ( null != tween )
			_animationDefault = tween.animationCurve;

		BindControl<UIButtonEx>(objRoot, ref _buttonDefaultNext,"Btn_Next");
	}

	void SetControlShieldTimeInfoFrame()
	{
		Transform objRoot = NkUtil.GetChildNoRecursive( UIObject.transform, "ShieldTimeInfoFrame" );
		_goShieldTimeInfoFrame = objRoot.gameObject;

		BindControl<UILabel>(objRoot, ref _labelShieldTimeInfoFrame,"Label");
		BindControl<UIButtonEx>(objRoot, ref _buttonShieldTimeInfoFrame,"Btn_Next");
		BindControl<UILabel>(objRoot, ref _labelOnlineShieldTimeNum,"Label_OnlineShiedTimeNum");
		if ( null != _labelOnlineShieldTimeNum ) //상시 방어 시간 표시 딤시 안함.
			_labelOnlineShieldTimeNum.gameObject.SetActive(false);
		BindControl<UILabel>(objRoot, ref _labelOnLineShieldTimeText,"Label_OnlineShiedTimeText2");
	}

	/// <summary>
	/// Sets up the Quest_0 caption. The contents label fades in over 3 s while sliding from y -80
	/// to 0 in 2 s. The from label fades over 5 s while sliding from (122, -240) to (122, -160).
	/// Unlike the other types it neither reads nor writes _strPrev, so its tweens restart on every
	/// call.
	/// </summary>
	public void SetLabelType1(string strMsg1, string strMsg2)
	{
		_labelQuest0Contents.text	= strMsg1;
		_labelQuest0From.text		= strMsg2;
	
		SetTweenAlpha( _labelQuest0Contents.gameObject, _animationCurveContents, 0.0f, 1.0f, UITweener.Style.Once, 3.0f, null );
		SetTweenPos( _labelQuest0Contents.gameObject, new Vector3(0.0f, -80, 0.0f ), new Vector3(0, 0, 0), UITweener.Style.Once, 2.0f, null );

		SetTweenAlpha( _labelQuest0From.gameObject, _animationCurveFrom, 0.0f, 1.0f, UITweener.Style.Once, 5.0f, null );
		SetTweenPos( _labelQuest0From.gameObject, new Vector3(122, -240, 0), new Vector3(122, -160, 0), UITweener.Style.Once, 2.0f, null );

		// A null or empty message hides only its own label, and the Quest_0 group still opens.
		bool bVisibleContents = false == string.IsNullOrEmpty(strMsg1);
		bool bVisibleQuest	  = false == string.IsNullOrEmpty(strMsg2);


		_labelQuest0Contents.gameObject.SetActive(bVisibleContents);
		_labelQuest0From.gameObject.SetActive(bVisibleQuest);

		_goQuest0.SetActive(true);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(false);
		_goShieldTimeInfoFrame.SetActive(false);
	}

	public void SetLabelType2(string strMsg, int kind)
	{
		_labelDefault.text = strMsg;

		// Fades from 0 to 0.8 over 0.5 s only when the text differs from the last one, so
		// repeating the same message leaves the label at its current alpha.
		if ( false == _strPrev.Equals(strMsg) )
			SetTweenAlpha( _labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null );

		
		// Only the sprite keyed by kind stays visible. For example, kind 10 shows
		// SpriteImage_barrack and hides the other three.
		foreach ( int key in _goWithBuildingList.Keys )
		{
			_goWithBuildingList[key].gameObject.SetActive( key == kind );
		}

		// The Next button lives in the Default group, so types 2 to 5 hide it while keeping that
		// group active to show the text.
		_buttonDefaultNext.gameObject.SetActive(false);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(true);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);

		_strPrev = strMsg;
	}
	public void SetLabelType4(string strMsg, int kind)
	{
		_labelDefault.text = strMsg;

		if ( false == _strPrev.Equals(strMsg) )
			SetTweenAlpha( _labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null );

		// kind 0 and kind 1 each pick a button sprite. Any other kind leaves the sprite name from
		// an earlier call.
		if ( kind == 0)
		{
			_spriteMenuBtn.spriteName = "Btn_Menu_Market" ;
		}
		else if ( kind == 1 )
		{
			_spriteMenuBtn.spriteName = "Btn_Menu_PvpNoSync" ;
		}

		_buttonDefaultNext.gameObject.SetActive(false);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(true);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);


		_strPrev = strMsg;
	}
	public void SetLabelType3(string strMsg, int kind)
	{
		_labelDefault.text = strMsg;

		if ( false == _strPrev.Equals(strMsg) )
			SetTweenAlpha( _labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null );

		// Uses the same selection as SetLabelType2, against keys 1004, 1005, 1017 and 1018. Any
		// other kind shows none of them.
		foreach ( int key in _goWithUnitBtnList.Keys )
		{
			_goWithUnitBtnList[key].gameObject.SetActive( key == kind );
		}

		_buttonDefaultNext.gameObject.SetActive(false);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(true);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);

		_strPrev = strMsg;
	}
	public void SetLabelType5(string strMsg, int kind)
	{
		_labelDefault.text = strMsg;
		
		if ( false == _strPrev.Equals(strMsg) )
			SetTweenAlpha( _labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null );

		// kind 0 shows the cash sprite and kind 1 the ok sprite. Any other kind leaves both as
		// they were.
		if ( kind == 0)
		{
			_spriteUseCash.gameObject.SetActive(true);
			_spriteBuildOk.gameObject.SetActive(false);
		}
		else if ( kind == 1 )
		{
			_spriteUseCash.gameObject.SetActive(false);
			_spriteBuildOk.gameObject.SetActive(true);
		}

		_buttonDefaultNext.gameObject.SetActive(false);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(true);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);

		_strPrev = strMsg;
	}
	
	public void SetLabelType6(string strMsg, bool isEnableSkip)
	{
		_labelDefault.text = strMsg;

		if ( false == _strPrev.Equals(strMsg) )
			SetTweenAlpha( _labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null );

		// This is the only type that lets the caller show the Default group's Next button.
		_buttonDefaultNext.gameObject.SetActive(isEnableSkip);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);
		_strPrev = strMsg;
	}

	public void SetLabelType7(string strMsg, bool isEnableSkip)
	{
		_labelShieldTimeInfoFrame.text = strMsg;

		// Applies the Default label's fade curve to the shield label and shares _strPrev with
		// types 2 to 6. Switching from type 6 to type 7 with the same text therefore skips the
		// fade.
		if ( false == _strPrev.Equals(strMsg) )
			SetTweenAlpha( _labelShieldTimeInfoFrame.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null );

		// This toggles the shield frame's own skip button.
		_buttonShieldTimeInfoFrame.gameObject.SetActive(isEnableSkip);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(false);
		_goShieldTimeInfoFrame.SetActive(true);
		_strPrev = strMsg;
	}
	
	/// <summary>
	/// Deactivates every group without touching texts, tweens or _strPrev. A following type 2 to 7
	/// call with the previous message therefore shows it without a fade.
	/// </summary>
	public void SetLabelHide()
	{
		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(false);
		_goShieldTimeInfoFrame.SetActive(false);
	}
	
	/// <summary>
	/// Type 1 uses both strings. Types 2 to 5 use strMsg1 and kind, and types 6 and 7 use strMsg1
	/// and isEnableSkip. A value cast from outside the enum hides all groups.
	/// </summary>
	public void SetLabel(eQuestLabelType type, string strMsg1, string strMsg2, int kind, bool isEnableSkip)
	{
		if ( eQuestLabelType.TYPE_QUEST_0 == type )
		{
			SetLabelType1(strMsg1, strMsg2);
		}
		else if ( eQuestLabelType.TYPE_WITH_BUILDING == type )
		{
			SetLabelType2(strMsg1, kind);
		}
		else if ( eQuestLabelType.TYPE_WITH_UNIT == type )
		{
			SetLabelType3(strMsg1, kind);
		}
		else if ( eQuestLabelType.TYPE_WITH_MENU == type )
		{
			SetLabelType4(strMsg1, kind);
		}
		else if ( eQuestLabelType.TYPE_WITH_SELECT_BUILDING == type )
		{
			SetLabelType5(strMsg1, kind);
		}
		else if ( eQuestLabelType.TYPE_DEFAULT == type )
		{
			SetLabelType6(strMsg1, isEnableSkip);
		}
		else if ( eQuestLabelType.TYPE_SHILD_TIME_INFO_FRAME == type )
		{
			SetLabelType7(strMsg1, isEnableSkip);
		}
		else
		{
			SetLabelHide();
		}
	}

	void OnClickNext()
	{
		NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
	}

}
