/*
 * Login form that binds an ID field, a password field and a login button, and shows, hides,
 * enables or disables all three together. Input_ID and Input_PW read and write the bound widgets
 * directly, so BindUIControls must run first.
 */
using UnityEngine;
using ValtaNix;

public class LoginPanel : UIForm
{
	private UIButton btn_login;

	private UIInput input_id;
	private UIInput input_pw;


	public string Input_ID
	{
		set{ input_id.value = value;}
		get{ return input_id.value; }
	}

	public string Input_PW
	{
		set{ input_pw.value = value;}
		get{ return input_pw.value; }
	}

	public override void Init()
	{
	}

	public override void BindUIControls()
	{
		Transform top = NkUtil.GetChildNoRecursive(UIObject.transform, "Top");
		BindControl(top, ref btn_login, "Button", 0);

		BindControl(ref input_id, "InputID");
		BindControl(ref input_pw, "InputPW");
	}

	public override void BindUIEvents()
	{
		BindEvent(btn_login, Click_Login);

	}

	public override void SetControl()
	{
		input_id.caretColor = Color.white;
	}

	/// <summary>
	/// Switches whole GameObjects on or off, which hides the controls. SetEnabledUIControl only
	/// flips each component's enabled flag and leaves the controls on screen.
	/// </summary>
	public void SetActiveUIControl(bool _istrue)
	{
		input_id.gameObject.SetActive(_istrue);
		input_pw.gameObject.SetActive(_istrue);
		btn_login.gameObject.SetActive(_istrue);
	}

	public void SetEnabledUIControl(bool _istrue)
	{
		input_id.enabled = _istrue;
		input_pw.enabled = _istrue;
		btn_login.enabled = _istrue;
	}

	public void Click_Login()
	{

	}
}
