/*
 * Provides a text-entry dialog with confirm, cancel and close buttons. SetControl binds the
 * controls and routes confirm and cancel to handlers on "UIEventFriend" and close to
 * "UIEventCommon". Open clears the input each time, and GetInputContent supplies the typed text on
 * request.
 */
using UnityEngine;

using ValtaNix;


public class BoardWriteDlg : UIForm
{
	private const string UI_NAME = "Board_Write_New";
	/// <summary>
	/// The write type is stored and exposed through WriteType for callers to set.
	/// </summary>
	public enum eWriteType	{BOARD, BOARD_FRIEND, GUILD_NOTICE, GUILD_RECRUIT, INTRODUCTION }
	private eWriteType	writeType = eWriteType.BOARD;
	public eWriteType WriteType										{	get { return writeType; }	set { writeType = value; } 	}

	private UIButtonEx		_buttonConfirm		= null;
	private UIButtonEx		_buttonCancel	= null;

	private CustomUIInput	_inputContent	= null;

	private UIButtonEx _buttonClose = null;

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{

	}

	public override void Init()
	{

	}
	
	//  override SetControl : 이 데이터들의 값을 초기화 해줍니다.
	public override void SetControl()
	{
		BindControl( UIObject.transform, ref _buttonConfirm, "Button_Confirm" );	
		BindControl( UIObject.transform, ref _buttonCancel, "Button_Cancel" );	
		BindControl( UIObject.transform, ref _inputContent, "Input_Content" );	


		Transform trWin = NkUtil.GetChildNoRecursive( UIObject.transform, "Win" );
		BindControl( trWin, ref _buttonClose, "CloseButton" );	

		
		// Handlers are resolved by method name on the first MonoBehaviour of each named scene
		// object.
		GameObject goMainFriend = GameObject.Find( "UIEventFriend" );
		MonoBehaviour mainFriend = goMainFriend.GetComponent<MonoBehaviour>();			
		_buttonConfirm.onClick.Add( new EventDelegate( mainFriend, "OnClickWriteOK" ));		
		_buttonCancel.onClick.Add( new EventDelegate( mainFriend, "OnClickWriteCancel" ));		

		GameObject goCommon = GameObject.Find( "UIEventCommon" );
		MonoBehaviour common = goCommon.GetComponent<MonoBehaviour>();			
		_buttonClose.onClick.Add( new EventDelegate( common, "OnClickClose" ));		
	}

	public override void Update()
	{

	}

	//  override Open : UIObject(UI 오브젝트)를 OPen해줍니다.
	public override void Open()
	{
		base.Open();
		// The input is emptied on every open, so earlier text does not carry over, and the same
		// text entry is used as both the label and the placeholder.
		_inputContent.value = string.Empty;
		_inputContent.label.text = ValtaNix.NTextManager.Instance.GetText( "Interface", "473" );
		_inputContent.defaultText = ValtaNix.NTextManager.Instance.GetText( "Interface", "473" );		
	}

	//  override Close : UIObject(UI 오브젝트)를 Close해줍니다.
	public override void Close()
	{
		base.Close();
	} 

	public override void Hide ()
	{
		base.Hide ();
	}

	public override void Show ()
	{
		base.Show ();
	}


	public string GetInputContent()
	{
		// Returns an empty string when the input control was never bound.
		if( null == _inputContent)
		{
			return string.Empty;
		}

		return _inputContent.value;
	}


}
