/*
 * Shows a single GM button whose click opens a debug list form under the 2D UI root, choosing
 * between two list forms by battle type. BindUIEvents attaches the click to MainButton, so it
 * depends on BindUIControls having set that field first.
 */
using UnityEngine;

using PROTOCOL.GAME;
using Teldetec.Framework.Stage;
using Simulator;


public class GMButtonDlg : UIForm
{
	private UIButton MainButton;

	/// Methods
	public GMButtonDlg()
	{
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
	private void OnClickUIOpen()
	{
		Debug.Log("UIForm GMList = Owner.OpenUIForm<GMListDlg>");
		// When IsRTS is true the PvP list opens, registered as GMList_attack_debug; otherwise the
		// regular GMListDlg opens, registered as GMList.
		if (BattleRoomViewer.IsRTS == true) {
			Owner.OpenUIForm<PvPGMListDlg>("GMList_attack_debug", TsLoadRequest.LoadType.None, "UI Root (2D)");
		} else {
			Owner.OpenUIForm<GMListDlg>("GMList", TsLoadRequest.LoadType.None, "UI Root (2D)");
		}
	}
}
