using UnityEngine;

/// <summary>
/// "GuildOpen_New": the guild creation screen opened from the guild screen; the server's answer
/// (GS_NEWGUILD_CREATE_ACK) closes it.
/// </summary>
public class GuildCreateDlg : UIForm
{
	UIButtonEx _buttonClose;

	public override void BindUIControls()
	{
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonClose, "CloseButton");
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonClose, Close);
	}
}
