/*
 * Runs the quest dialogue panel. SetControl hooks the background, exit and skip buttons to
 * handlers, looked up by name on a MonoBehaviour of the scene object "UIEventQuest". It also
 * collects the name plates, the narration label and the left and right portrait sprites. After
 * that, callers set the text with SetTalk, the speaker names with the name setters and the
 * portraits with the char setters. Each of these setters chooses which side is visible. OnClick
 * forwards to Click only once the typewriter effect on the narration label reports that it has
 * finished.
 */
using UnityEngine;
using System;
using System.Text;

public class QuestScrollDlg : UIForm
{
	private const string						UI_NAME						= "QuestTalk_PrintUI_New2";
	private StringBuilder						_sbTemp						= new StringBuilder();
	
	public override void						BindUIControls()			{}
	public override void						BindUIEvents()				{}
	public override void						Init()						{}
	/// <summary>
	/// Must run before any setter below, because every control field stays null until it is bound
	/// here. A scene object named UIEventQuest with a MonoBehaviour is required.
	/// </summary>
	public override void						SetControl()
	{
		GameObject goPanel = GameObject.Find("UIEventQuest");
		MonoBehaviour mono = goPanel.GetComponent<MonoBehaviour>();

		BindControl(UIObject.transform, ref _buttonBg, "Btn_Bg");
		BindControl(UIObject.transform, ref _buttonExit, "Button_Exit");
		BindControl(UIObject.transform, ref _buttonSkip, "Button_Skip");

		// EventDelegate names its target method as a string on mono, so OnClickNext,
		// OnClickQuestExit and OnClickQuestSkip must keep these exact names.
		_buttonBg.onClick.Add(new EventDelegate(mono, "OnClickNext"));
		_buttonExit.onClick.Add(new EventDelegate(mono, "OnClickQuestExit"));
        // The exit button is hooked up but starts hidden. The skip button stays visible until
        // SetSkipButton runs.
        _buttonExit.gameObject.SetActive(false);
        _buttonSkip.onClick.Add(new EventDelegate(mono, "OnClickQuestSkip"));
        Transform tf = NkUtil.GetChildNoRecursive(UIObject.transform, "NameBlue");
		_goNameBlue = tf.gameObject;
		BindControl(tf, ref _labelNameBlue, "Label_NameBlue_36");

		tf = NkUtil.GetChildNoRecursive(UIObject.transform, "NameRed");
		_goNameRed = tf.gameObject;
		BindControl(tf, ref _labelNameRed, "Label_NameRed_36");

		Transform tfBackground = NkUtil.GetChildNoRecursive(UIObject.transform, "QuestDirection");
		tf = NkUtil.GetChildNoRecursive(tfBackground, "Dialogue_NarrationLabel");
		BindControl(tf, ref _labelDialogueNarration, "Dialogue_Label");

		tf = NkUtil.GetChildNoRecursive(tfBackground, "Left");
		_goLeft = tf.gameObject;
		BindControl(tf, ref _spriteLeft, "Sprite (Npc_kangketo)");
		// Makes sure the portrait object carries a UITexture. A newly added one is disabled, so it
		// exists without drawing.
		UITexture uitexture = _spriteLeft.gameObject.GetComponent<UITexture>();
		if (null == uitexture)
		{
			uitexture = _spriteLeft.gameObject.AddComponent<UITexture>();
			uitexture.enabled = false;
		}
			
		tf = NkUtil.GetChildNoRecursive(tfBackground, "Right");
		_goRight = tf.gameObject;
		BindControl(tf, ref _spriteRight, "Sprite (Npc_kangketo)");
		UITexture uitexture2 = _spriteRight.gameObject.GetComponent<UITexture>();
		if(null == uitexture2)
		{
			uitexture2 = _spriteRight.gameObject.AddComponent<UITexture>();
			uitexture2.enabled = false;
		}
	}
	public override void						Update()					{}
	public override void						Open()
	{
		base.Open();
	}
	public override void						Close()						{ base.Close(); }
	public override void						Hide()						{ base.Hide(); }
	public override void						Show()						{ base.Show(); }

	public void									SetTalk(string talk)
	{
		// Turns the literal six-character token {\r\n} in the text into a real line break. For
		// example, "A{\r\n}B" shows as two lines.
		string message = talk.Replace("{\\r\\n}", "\r\n");
		_labelDialogueNarration.text = message;
		CustomTypewriterEffect custom = _labelDialogueNarration.GetComponent<CustomTypewriterEffect>();
		if(custom != null)
		{
			// Calls OnEnable by message so the typewriter restarts on the new text even though the
			// component was already enabled.
			custom.SendMessage("OnEnable");
		}
		AudioManager.Instance.PlayUI(this.gameObject, "ETC/UI_SFX_QUEST_TALK", AudioManager.ePlayType.OVERLAP);

	}
	/// <summary>
	/// Shows only the blue plate. SetRightName shows only the red one, and SetNameAll shows both.
	/// </summary>
	public void									SetLeftName(string name)
	{
		_labelNameBlue.text = name;
		_goNameBlue.SetActive(true);
		_goNameRed.SetActive(false);
	}
	public void									SetRightName(string name)
	{
		_labelNameRed.text = name;
		_goNameBlue.SetActive(false);
		_goNameRed.SetActive(true);

	}
	public void									SetNameAll(string Leftname, string Rightname)
	{
		_labelNameBlue.text = Leftname;
		_labelNameRed.text = Rightname;
		_goNameBlue.SetActive(true);
		_goNameRed.SetActive(true);
	}
	/// <summary>
	/// The sprite name is set first, so if the atlas fails to load the sprite keeps its old atlas
	/// under the new name. For texture "abc", the path is "ArtResources/UI/QuestPortrait/abc".
	/// </summary>
	public void									SetLeftChar(string texture)
	{
		_spriteLeft.spriteName = texture;	
		string path = "";

		// _sbTemp is shared by every portrait setter. Setting Length to 0 clears the previous path
		// before the new one is built.
		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/{0}", texture);		
		path = _sbTemp.ToString();

		GameObject go = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);

		if(null != go)
		{
			UIAtlas atlas = go.GetComponent<UIAtlas>();
			if(null != atlas)
			{
				_spriteLeft.atlas = atlas;
				_spriteLeft.spriteName = texture;
			}
		}
		
		// A single-portrait call shows the left side and hides the right.
		_goLeft.SetActive(true);
		_goRight.SetActive(false);
		
	}
	/// <summary>
	/// Mirror of SetLeftChar: loads into the right sprite and shows only the right side.
	/// </summary>
	public void									SetRightChar(string texture)
	{
		_spriteRight.spriteName = texture;
		
		string path = "";

		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/{0}", texture);		
		path = _sbTemp.ToString();
		
		GameObject go = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
		
		if(null != go)
		{
			UIAtlas atlas = go.GetComponent<UIAtlas>();
			if(null != atlas)
			{
				_spriteRight.atlas = atlas;
				_spriteRight.spriteName = texture;
			}
		}
		
	    _goLeft.SetActive(false);
		_goRight.SetActive(true);
	}

	public void SetCharAll(string LeftTexture, string RightTexture)
	{
		_spriteLeft.spriteName = LeftTexture;
		_spriteRight.spriteName = RightTexture;
		
		string leftPath = "";

		// The builder is cleared before each of the two paths, so the right path does not get
		// appended to the left one.
		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/{0}", LeftTexture);		
		leftPath = _sbTemp.ToString();
		
		GameObject go = TsLoaderManager.Instance.Load_Object(leftPath, TsLoadRequest.LoadType.None);
		
		if(null != go)
		{
			UIAtlas atlas = go.GetComponent<UIAtlas>();
			if(null != atlas)
			{
				_spriteLeft.atlas = atlas;
				_spriteLeft.spriteName = LeftTexture;
			}
		}

		string rightPath = "";
		
		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/{0}", RightTexture);		
		rightPath = _sbTemp.ToString();
		
		GameObject go2 = TsLoaderManager.Instance.Load_Object(rightPath, TsLoadRequest.LoadType.None);
		
		if(null != go2)
		{
			UIAtlas atlas = go2.GetComponent<UIAtlas>();
			if(null != atlas)
			{
				_spriteRight.atlas = atlas;
				_spriteRight.spriteName = RightTexture;
			}
		}
		
		_goLeft.SetActive(true);
		_goRight.SetActive(true);
	}
	/// <summary>
	/// Despite its name, this only hides the skip button.
	/// </summary>
	public void SetSkipButton()
	{
		_buttonSkip.gameObject.SetActive(false);
	}

	public Action								Click = null;
	/// <summary>
	/// Click fires only when IsLabelDirectionEnd returns true. While the typewriter is still
	/// running, a click just goes to the effect.
	/// </summary>
	public void									OnClick()
	{

		if (IsLabelDirectionEnd() == false)
		{
			return ;
		}

		if (Click != null)
			Click();
	}

	/// <summary>
	/// Returns true when there is no label or no typewriter, so Click fires at once. Otherwise each
	/// call first sends OnClick to the effect, then asks whether it has ended.
	/// </summary>
	private bool IsLabelDirectionEnd()
	{
		if (_labelDialogueNarration == null)
			return true;

		CustomTypewriterEffect lTypewriterEffect = _labelDialogueNarration.GetComponent<CustomTypewriterEffect>();
		if (lTypewriterEffect == null)
			return true;

		lTypewriterEffect.SendMessage("OnClick");
		return lTypewriterEffect.IsTypewriteDirectionEnd();
	}

	public bool									QuestTalkSkipButtonCheck = false;
	public bool									QuestTalkNextButtonCheck = false;

	#region UIButtonEx컨트롤
	private UIButtonEx							_buttonBg = null;
	private UIButtonEx							_buttonExit = null;
	private UIButtonEx							_buttonSkip = null;
	#endregion

	#region 이름컨트롤
	private GameObject							_goNameBlue;
	private UILabel								_labelNameBlue;
	
	private GameObject							_goNameRed;
	private UILabel								_labelNameRed;
	#endregion

	#region 대화나레이션컨트롤
	private UILabel								_labelDialogueNarration;
	#endregion

	/// <summary>
	/// Left portrait container, switched by the char setters together with _goRight.
	/// </summary>
	private GameObject							_goLeft;
	private UISprite							_spriteLeft;
	
	private GameObject							_goRight;
	private UISprite							_spriteRight;
}
