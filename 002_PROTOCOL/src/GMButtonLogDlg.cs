/*
 * Shows a single GM button that opens the GMLogDlg form beneath the 2D UI root, registered under
 * the gm_log name. BindUIEvents attaches the click to MainButton, which BindUIControls must
 * already have filled.
 */
using UnityEngine;
using Teldetec.Framework.Stage;

public class GMButtonLogDlg : UIForm
{
	private const string GM_LOGMENU_NAME = "gm_log";

	private UIButton MainButton;


	/// Methods
	public override void Init()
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
	public override void BindUIControls()
	{
		this.BindControl(base.UIObject.transform, ref this.MainButton, "Button_GM", 0);
	}
	public override void BindUIEvents()
	{
		base.BindEvent(this.MainButton, delegate
		{
			this.OnClickUIOpen();
		});
	}
	private void OnClickUIOpen()
	{
		Owner.OpenUIForm<GMLogDlg>(GM_LOGMENU_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
	}
}
