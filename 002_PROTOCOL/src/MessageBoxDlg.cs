/*
 * The base message box form. It binds a title, the contents text, a Yes button with its label, and
 * optional No and Close buttons. Each button closes the form and forwards the choice to the
 * MessageBox singleton's OnYes, OnNo or OnClose. The Yes label's default text is captured at bind
 * time so that each SetMessge can restore it after ChangeYesBtnLabel has changed it. The members
 * are virtual so derived dialogs such as the cash notice can extend them.
 */
using UnityEngine;

using ValtaNix;

public class MessageBoxDlg : UIForm
{
	protected UILabel lb_title;
	protected UILabel lb_contents;
	protected UIButton btn_yes;
	protected UIButton btn_no;
	protected UIButton btn_close;
	protected UILabel lb_yes;

	string str_remember_yes = string.Empty;

	public MessageBoxDlg()
	{
	}

	public override void BindUIControls()
	{
		Transform _internalWindow = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Win" );
		this.BindControl( _internalWindow, ref lb_title, "Label_Title");

		// Close and No are optional in the prefab. When absent, their fields stay null, and every
		// later use here checks for null first.
		if(null != NkUtil.GetChildNoRecursive( _internalWindow, "CloseButton" ))
		{
			this.BindControl(_internalWindow, ref btn_close, "CloseButton" );
		}
		this.BindControl( this.UIObject.transform, ref lb_contents, "Label_Contents" );
		this.BindControl( this.UIObject.transform, ref btn_yes, "Button_Yes" );
		Transform _buttonYes = this.UIObject.transform.FindChild("Button_Yes");
		this.BindControl(_buttonYes, ref lb_yes, "Label");
		bool isButtonNO = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Button_No") == null ? false : true;
		if(isButtonNO)
		{
			this.BindControl( this.UIObject.transform, ref btn_no, "Button_No" );
		}

		// If the label carries a text-key component, the remembered text is fetched from the text
		// manager by its group key. Otherwise the label's current text is kept.
		NTextKeyForUILabel key_lb_yes = lb_yes.GetComponent<NTextKeyForUILabel>();
		if (key_lb_yes != null)
		{
			str_remember_yes = NTextManager.Instance.GetText(key_lb_yes.GroupKey());
		}
		else
		{
			str_remember_yes = lb_yes.text;
		}
	}

	public override void BindUIEvents()
	{
		if (btn_yes != null)
			BindEvent(btn_yes, new EventDelegate.Callback(OnClick_Yes));
		if (btn_no != null)
			BindEvent(btn_no, new EventDelegate.Callback(OnClick_No));
		if (btn_close != null)
			BindEvent(btn_close, new EventDelegate.Callback(OnClick_Close));
	}

	public virtual void SetMessge( string title, string contents )
	{
		lb_title.text = title;
		lb_contents.text = contents;
		// This restores the default Yes text, undoing any earlier ChangeYesBtnLabel call.
		lb_yes.text = str_remember_yes;
		if (null != btn_close)
		btn_close.gameObject.SetActive(true);
	}

	public void SetContentsMessage( string contents )
	{
		lb_contents.text = contents;
	}

	public void ActiveAllButton(bool active)
	{
		if (btn_yes != null)
			btn_yes.gameObject.SetActive(active);
		if (btn_no != null)
			btn_no.gameObject.SetActive(active);
		if (btn_close != null)
			btn_close.gameObject.SetActive(active);
	}
	
	public void ActiveYesButton( bool active )
	{
		if ( btn_yes != null)
			btn_yes.gameObject.SetActive( active );
	}

	public void ActiveCloseButton( bool active )
	{
		if ( null != btn_close)
			btn_close.gameObject.SetActive( active );
	}

	public void ChangeYesBtnLabel(string str)
	{
		lb_yes.text = str;
	}

	public virtual void close()
	{
		// The form is closed by its own UIObject name, whereas the derived cash dialog closes by
		// an empty name.
		UIFormManager.Inst.CloseUIForm<MessageBoxDlg>( this.UIObject.name );
	}

	public virtual void OnClick_Yes()
	{
		// The form closes before the singleton callback is invoked, and the same order holds for
		// No and Close.
		close();
		NrTSingleton<MessageBox>.Instance.OnYes();
	}

	public virtual void OnClick_No()
	{
		close();
		NrTSingleton<MessageBox>.Instance.OnNo();
	}

	public virtual void OnClick_Close()
	{
		close();
		NrTSingleton<MessageBox>.Instance.OnClose();
	}
}
