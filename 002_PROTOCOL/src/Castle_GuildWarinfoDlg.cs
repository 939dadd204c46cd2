/*
 * A help dialog opened by the rival selection dialog's help button, with an OK button and a close
 * button under Win that both call Close.
 */
using UnityEngine;
using PROTOCOL;
using SIEGE_GUILDBATTLE;

public class Castle_GuildWarinfoDlg : UIForm
{
	public const string FORM_NAME = "castle_guildwarinfo";

	private UIButtonEx				m_Btn_OK					;
	private UIButtonEx				m_Btn_Close					;

	public override void BindUIControls()
	{
		base.BindUIControls();

		BindControl(UIObject.transform, ref m_Btn_OK, "Button_OK");
		BindControl(UIObject.transform.FindChild("Win"), ref m_Btn_Close, "CloseButton");
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();

		BindEvent(m_Btn_OK, Close);
		BindEvent(m_Btn_Close, Close);
	}
};
