/*
 * A notice dialog whose Yes and Close buttons are wired in SetControl to handler methods named by
 * string on a MonoBehaviour of the scene object "UIEventCommon"; the other lifecycle overrides are
 * empty or just call the base form.
 */
using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;


public class CBTNoticeDlg : UIForm
{
	const string UI_NAME = "CBTNotice_New";
	UIButtonEx _buttonYes;
	UIButtonEx _buttonClose;


	public CBTNoticeDlg()
	{
	}

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
	}

	public override void SetControl()
	{
		this.BindControl( this.UIObject.transform, ref _buttonYes, "Button_Yes" );	
		// The Close button sits under the direct child "Win", not at the form root, so it is
		// looked up one level down.
		Transform _internalWindow = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Win" );		
		this.BindControl( _internalWindow, ref _buttonClose, "CloseButton" );	
		
		// GameObject.Find only sees active objects and returns null if none has this name.
		// GetComponent takes the first MonoBehaviour on the object, which receives both handler
		// names below.
		GameObject _eventGo = GameObject.Find("UIEventCommon");		
		MonoBehaviour _eventMono = _eventGo.GetComponent<MonoBehaviour>();
		_buttonYes.onClick.Add( new EventDelegate(_eventMono, "OnClickPhoneNumber") );
		_buttonClose.onClick.Add( new EventDelegate(_eventMono, "OnClickClose") );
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
}
