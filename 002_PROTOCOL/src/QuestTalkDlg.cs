/*
 * Runs a two-sided quest conversation panel. SetControl finds named children under
 * "QuestDirection" and fills per-side tables for the portrait slots, dialogue bubbles and emotion
 * icons, and it binds the name and text labels; every Set method reads these tables, so SetControl
 * must run first. SetTalk fills the labels. SetChar loads a portrait atlas for the speaking side
 * and tweens it to full scale, while the other side shrinks and recolors. Both buttons call
 * "OnClickQuestTalk" on the "UIEventQuest" object, and OnClick raises the registered handlers only
 * after the typewriter on the dialogue label reports it has finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class QuestTalkDlg : UIForm
{
	const float SPEEK_SCALE = 1.0f;
	/// <summary>
	/// Scale that a portrait shrinks to while the other side speaks; the speaker goes back to 1.0.
	/// </summary>
	const float LISTEN_SCALE = 0.8f;
	
	/// <summary>
	/// ALL matches no slot, so passing it to SetChar shrinks every portrait and ShowCharController
	/// returns null.
	/// </summary>
	public enum _QUEST_TALK_SIDE
	{
		LEFT,
		RIGHT,
		ALL
	}
	
	/// <summary>
	/// Only DEFAULT is registered for each side in SetControl, so SetDialogue returns without
	/// effect for the other values.
	/// </summary>
	public enum _QUEST_TALK_DIALOGUE
	{
		DEFAULT,
		ANGRY,
		THINGKING,
		ALL
	}
	
	public enum _QUEST_TALK_EMOTION
	{
		NONE,
		ANGRY,		// 누...느
		SURPRISE,	// 퍼..퍽
		SWEAT,		// 땀
		ALL
	}

	/// <summary>
	/// One portrait slot. SetChar picks the speaker by _side and compares _spriteFace.spriteName to
	/// detect a new portrait.
	/// </summary>
	class UISide
	{
		public GameObject 	_go = null;
		public UISprite		_spriteFace = null;
		public _QUEST_TALK_SIDE	_side = _QUEST_TALK_SIDE.ALL;
	}
	
	// UI
	private UIButtonEx _buttonNext;
	private UIButton _buttonBg;
	
	// dialogue
	private Dictionary<_QUEST_TALK_SIDE, Dictionary<_QUEST_TALK_DIALOGUE, GameObject>> _goDialogueList = new Dictionary<_QUEST_TALK_SIDE, Dictionary<_QUEST_TALK_DIALOGUE, GameObject>>();
	
	/// <summary>
	/// Parent of both labels; SetTalk shows or hides it together with them.
	/// </summary>
	private GameObject _goDialogueLabel	= null;
	private UILabel _labelDialogue = null;
	private UILabel _labelName = null;
	
	// emotion
	private Dictionary<_QUEST_TALK_SIDE, Dictionary<_QUEST_TALK_EMOTION, GameObject>> _goEmotionList = new Dictionary<_QUEST_TALK_SIDE, Dictionary<_QUEST_TALK_EMOTION, GameObject>>();
	
	// side
	private Dictionary<_QUEST_TALK_SIDE, UISide> _sideList = new Dictionary<_QUEST_TALK_SIDE, UISide>();

	/// <summary>
	/// Reused for building resource paths; SetChar clears it with Length = 0 before each use.
	/// </summary>
	private StringBuilder _sbTemp = new StringBuilder();
	
	// func
	EventHandler _Click;
	public bool 	QuestTalkNextButtonCheck = false;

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
	/// Limits InitChar to the first Open.
	/// </summary>
	bool _isFirstInit = false;

	/// <summary>
	/// Needs an active object named "UIEventQuest" in the scene, or GetComponent on the null result
	/// throws; the Dictionary.Add calls below also throw on a second run, so this may run only once
	/// per instance.
	/// </summary>
	public override void SetControl()
	{
		GameObject eventQuest = GameObject.Find("UIEventQuest");
		MonoBehaviour eventQuestMono = eventQuest.GetComponent<MonoBehaviour>();
		
		BindControl(UIObject.transform, ref _buttonBg, "Btn_Bg");
		// The handler is resolved by method name on the UIEventQuest component, and the next
		// button below is wired to the same handler.
		_buttonBg.onClick.Add(new EventDelegate(eventQuestMono, "OnClickQuestTalk"));
		
		Transform questDirection = NkUtil.GetChildNoRecursive(UIObject.transform, "QuestDirection");		
		
		Transform buttonNextPanel = NkUtil.GetChildNoRecursive(questDirection, "Button_Next_Panel");
		BindControl(buttonNextPanel, ref _buttonNext, "Button_Next");
		((UIButton)_buttonNext).onClick.Add(new EventDelegate(eventQuestMono, "OnClickQuestTalk"));
		
		
		// dialogue init
		_goDialogueList.Add(_QUEST_TALK_SIDE.LEFT, new Dictionary<_QUEST_TALK_DIALOGUE, GameObject>());
		_goDialogueList.Add(_QUEST_TALK_SIDE.RIGHT, new Dictionary<_QUEST_TALK_DIALOGUE, GameObject>());

		// Reused for each name lookup in turn.
		Transform goTemp = null;

		// convert dialogue left
		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Dialogue_Angry_Left");

		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Dialogue_Default_Left");
        // Only the default bubble is stored for each side.
        _goDialogueList[_QUEST_TALK_SIDE.LEFT].Add(_QUEST_TALK_DIALOGUE.DEFAULT, goTemp.gameObject);

		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Dialogue_Thinking_Left");
		
		// convert dialogue right
		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Dialogue_Angry_Right");
		
		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Dialogue_Default_Right");
        _goDialogueList[_QUEST_TALK_SIDE.RIGHT].Add(_QUEST_TALK_DIALOGUE.DEFAULT, goTemp.gameObject);

		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Dialogue_Thinking_Right");

		// emotion init
		_goEmotionList.Add(_QUEST_TALK_SIDE.LEFT, new Dictionary<_QUEST_TALK_EMOTION, GameObject>());
		_goEmotionList.Add(_QUEST_TALK_SIDE.RIGHT, new Dictionary<_QUEST_TALK_EMOTION, GameObject>());

		// convert emotion left
		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Emotion_Angry_Left");

		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Emotion_Surprise_Left");

		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Emotion_Sweat_Left");
		
		// convert emotion right
		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Emotion_Angry_Right");
		
		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Emotion_Surprise_Right");
		
		goTemp = NkUtil.GetChildNoRecursive(questDirection, "Emotion_Sweat_Right");
		
		// dialogue label
		Transform labelDialogue = NkUtil.GetChildNoRecursive(questDirection, "Dialogue_Label");
		_goDialogueLabel = labelDialogue.gameObject;
		BindControl(labelDialogue, ref _labelDialogue, "Label_Dialogue");
		BindControl(labelDialogue, ref _labelName, "Label_Name");
		
		// side init
		UISide uiSide = null;
		
		// side left
		uiSide = new UISide();
		uiSide._side = _QUEST_TALK_SIDE.LEFT;
		
		Transform goSideLeft = NkUtil.GetChildNoRecursive(questDirection, "Left");
		uiSide._go = goSideLeft.gameObject;
		// Both sides bind a child of the same name, each under its own slot root.
		BindControl(goSideLeft, ref uiSide._spriteFace, "Sprite (Npc_kangketo)");
		// Starting empty makes the first SetChar on this side count as a new portrait, so it
		// slides in.
		uiSide._spriteFace.spriteName = string.Empty;
		// Makes sure a UITexture exists on the face object; one that has to be added is added
		// disabled, so it draws nothing.
		UITexture texSideUiLeft = uiSide._spriteFace.gameObject.GetComponent<UITexture>();
		if(null == texSideUiLeft)
		{
			texSideUiLeft = uiSide._spriteFace.gameObject.AddComponent<UITexture>();
			texSideUiLeft.enabled = false;
		}
		_sideList.Add(_QUEST_TALK_SIDE.LEFT, uiSide);
		
		// side right
		uiSide = new UISide();
		uiSide._side = _QUEST_TALK_SIDE.RIGHT;
		
		Transform goSideRight = NkUtil.GetChildNoRecursive(questDirection, "Right");
		uiSide._go = goSideRight.gameObject;
		BindControl(goSideRight, ref uiSide._spriteFace, "Sprite (Npc_kangketo)");
		uiSide._spriteFace.spriteName = string.Empty;
		// Mirrors the right portrait; the left one keeps the art as drawn.
		uiSide._spriteFace.flip = UIBasicSprite.Flip.Horizontally;
		UITexture texSideUiRight = uiSide._spriteFace.gameObject.GetComponent<UITexture>();
		if(null == texSideUiRight)
		{
			texSideUiRight = uiSide._spriteFace.gameObject.AddComponent<UITexture>();
			texSideUiRight.enabled = false;
		}
		_sideList.Add(_QUEST_TALK_SIDE.RIGHT, uiSide);
	}
	
	public override void Update()
	{
	}

	public override void Open()
	{
		base.Open();
		
		// Portrait names are cleared only on the first open; later opens keep whatever SetChar
		// last set.
		if(_isFirstInit == false)
		{
			InitChar();
			_isFirstInit = true;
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
	/// Values are written even when show is false. The sound plays on every call.
	/// </summary>
	public void SetTalk(string name, string talk, bool show)
	{
		_goDialogueLabel.SetActive(show);
		
		_labelName.text = name;
		_labelName.color = PublicMethod.HexToRGB("4bbcff");
		_labelName.gameObject.SetActive(show);		
		
		// Turns the literal marker {\r\n} into a real line break, so "Hi{\r\n}there" shows on two
		// lines.
		string temp = talk.Replace("{\\r\\n}", "\r\n");
		_labelDialogue.text = temp;
		_labelDialogue.color = PublicMethod.HexToRGB("fbf3eb");
		_labelDialogue.gameObject.SetActive(show);
		
		AudioManager.Instance.PlayUI(this.gameObject , "ETC/UI_SFX_QUEST_TALK", AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// An unknown side, an unregistered bubble or a null object returns silently. On hide, the
	/// scale tween is rewound so the next show replays it from the start.
	/// </summary>
	public void SetDialogue(_QUEST_TALK_SIDE side, _QUEST_TALK_DIALOGUE dialogue, bool show)
	{
		if(_goDialogueList.ContainsKey(side) == false)
			return;

		if(_goDialogueList[side].ContainsKey(dialogue) == false)
			return;

		GameObject go = _goDialogueList[side][dialogue];

		if(null == go)
			return;

		TweenScale ts = go.GetComponent<TweenScale>();
		if(null != ts)
		{
			ts.PlayForward();
			if(show == false)
				ts.ResetToBeginning();
		}
		
		go.SetActive(show);
	}

	/// <summary>
	/// Looks up the icon the same way SetDialogue does, then plays its scale and alpha tweens
	/// forward before showing or hiding it.
	/// </summary>
	public void SetEmotion(_QUEST_TALK_SIDE side, _QUEST_TALK_EMOTION emotion, bool show)
	{
		if(_goEmotionList.ContainsKey(side) == false)
			return;
		
		if(_goEmotionList[side].ContainsKey(emotion) == false)
			return;

		GameObject go = _goEmotionList[side][emotion];

		if(null == go)
			return;

		TweenScale tscale = go.GetComponent<TweenScale>();
		if(null != tscale)
			tscale.PlayForward();

		TweenAlpha talpha = go.GetComponent<TweenAlpha>();
		if(null != talpha)
			talpha.PlayForward();

		go.SetActive(show);
	}
	
	/// <summary>
	/// Example: the left slot shows "A". SetChar(LEFT, "B") sets bFirst, so B slides in at full
	/// scale and color while the right slot shrinks to LISTEN_SCALE. Calling SetChar(LEFT, "B")
	/// again skips the slide.
	/// </summary>
	public void SetChar(_QUEST_TALK_SIDE side, string texture)
	{
		foreach(UISide ui in _sideList.Values)
		{
			if(ui == null)
				continue;
			
			if(side == ui._side)
			{
				bool bFirst = false;
				if(ui._spriteFace.spriteName != texture)
					bFirst = true;
					
				ui._spriteFace.spriteName = texture;
				
				// load texture
				_sbTemp.Length = 0;
				// Example: texture "Npc01" loads "ArtResources/UI/QuestPortrait/Npc01".
				_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/{0}", texture);
				
				GameObject texture_obj = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString(), TsLoadRequest.LoadType.None);
				if(null != texture_obj)
				{
					// The atlas is swapped only when the loaded object carries a UIAtlas;
					// otherwise the sprite keeps its previous atlas under the new name.
					UIAtlas atlas = texture_obj.GetComponent<UIAtlas>();
					if( atlas != null )
					{
						ui._spriteFace.atlas = atlas;
						ui._spriteFace.spriteName = texture;
					}
				}
				
				// true means the speaker: color plays in reverse and scale returns to 1.0.
				SetCharControllerColor(ui._spriteFace.gameObject, true);
				SetCharControllerScale(ui._spriteFace.gameObject, true);

				if(bFirst)
					SetCharControllerSlide(ui._spriteFace.gameObject);
				
				ui._go.SetActive(true);
			}
			else
			{
				SetCharControllerColor(ui._spriteFace.gameObject, false);
				SetCharControllerScale(ui._spriteFace.gameObject, false);
			}
		}
	}
	
	/// <summary>
	/// After clearing, the next SetChar on each side is treated as a new portrait and slides in.
	/// </summary>
	public void ResetChar()
	{
		foreach(UISide ui in _sideList.Values)
		{
			if(ui == null)
				continue;

			ui._spriteFace.spriteName = string.Empty;
		}
		
	}
	
	public void SetSkipButton()
	{
	}
	
	public void ShowNextButton(bool show)
	{
		_buttonNext.gameObject.SetActive(show);
	}
	
	public void ShowClickButton(bool show)	// for cutscene
	{
		_buttonBg.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Removing a handler that was never added has no effect on the multicast delegate.
	/// </summary>
	public void RemoveClickFunc(EventHandler Func)
	{
		_Click	-= Func;
		
		ShowClickButton(false);
	}
	
	public void AddClickFunc(EventHandler Func)		// this is used for only cutscene
	{
		_Click	+= Func;
		
		ShowClickButton(true);
	}
	
	/// <summary>
	/// Each click is first passed to the typewriter; handlers fire only if it then reports
	/// finished, or if there is no label or typewriter.
	/// </summary>
	public void OnClick()
	{
		if(!IsLabelDirectionEnd())
			return;
		
		if(_Click != null)
		{
			_Click(this, null);
		}
	}
	
	/// <summary>
	/// Snaps the scale to 1 with a zero-length tween, then replays the position tween from its
	/// start. Nothing happens if there is no TweenPosition.
	/// </summary>
	void SetCharControllerSlide(GameObject go)
	{
		TweenPosition ts = go.GetComponent<TweenPosition>();
		if(null == ts)
			return;

		TweenScale.Begin(go, 0.0f, new Vector3(1.0f, 1.0f, 1.0f));

		ts.ResetToBeginning();
		ts.PlayForward();
	}
	
	void SetCharControllerColor(GameObject go, bool isreverse)
	{
		TweenColor tc = go.GetComponent<TweenColor>();
		if(null == tc)
			return;
		
		if(!isreverse)
			tc.PlayForward();
		else
			tc.PlayReverse();
	}
	
	/// <summary>
	/// Tweens the scale over 0.3 seconds, and only on objects that already have a TweenScale.
	/// </summary>
	void SetCharControllerScale(GameObject go, bool isreverse)
	{
		TweenScale ts = go.GetComponent<TweenScale>();
		if(null == ts)
			return;
		
		if(!isreverse)
			TweenScale.Begin(go, 0.3f, new Vector3(LISTEN_SCALE, LISTEN_SCALE, LISTEN_SCALE));
		else
			TweenScale.Begin(go, 0.3f, new Vector3(1.0f, 1.0f, 1.0f));
	}
	
	/// <summary>
	/// Returns the slot root so callers can position it; returns null for sides with no slot, such
	/// as ALL.
	/// </summary>
	public Transform ShowCharController(_QUEST_TALK_SIDE side, bool show)
	{
		if(_sideList.ContainsKey(side) == false)
			return null;

		UISide charSide = _sideList[side];
		if(charSide == null)
			return null;

		charSide._go.SetActive(show);

		return charSide._go.transform;
	}

	void InitChar()
	{
		foreach(UISide ui in _sideList.Values)
		{
			if(ui == null)
				continue;
			
			// default init
			ui._spriteFace.spriteName = string.Empty;		
		}
		
	}
	
	/// <summary>
	/// Sends "OnClick" to the typewriter before asking whether it has finished, so the query sees
	/// the effect of that click.
	/// </summary>
	bool IsLabelDirectionEnd()	// for cutscene
	{
		if(_labelDialogue == null)
			return true;
		
		CustomTypewriterEffect ctpe = _labelDialogue.GetComponent<CustomTypewriterEffect>();
		if(ctpe == null)
			return true;
		
		ctpe.SendMessage("OnClick");

		return ctpe.IsTypewriteDirectionEnd();

	}
}
