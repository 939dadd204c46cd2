/*
 * Shows one notification label: SetControl binds Label_Notify, and SetMessage replaces its text.
 */
using UnityEngine;

public class QuestScrollNotifyDlg : UIForm
{
	public override void						BindUIControls()			{}
	public override void						BindUIEvents()				{}
	public override void						Init()						{}
	public override void						SetControl()
	{
		BindControl(UIObject.transform, ref _labelNotify, "Label_Notify");
	}
	public override void						Update()					{}
	public override void						Open()						{ base.Open(); }
	public override void						Close()						{ base.Close(); }
	public override void						Hide()						{ base.Hide(); }
	public override void						Show()						{ base.Show(); }

	/// <summary>
	/// Needs SetControl first, since _labelNotify is null until then.
	/// </summary>
	public void									SetMessage(string notifyMsg)
	{
		_labelNotify.text = notifyMsg;
	}

	private UILabel _labelNotify;
}
