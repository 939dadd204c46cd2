/*
 * A dialog with one button, found by the name "Button", whose only action is to close it.
 */
using UnityEngine;

public class NotMatch_FirstPlaceUserDlg : UIForm
{
	private UIButtonEx btn_ok;

	public override void BindUIControls()
	{
		this.BindControl<UIButtonEx>(this.UIObject.transform, ref this.btn_ok, "Button");
	}

	public override void BindUIEvents()
	{
		base.BindEvent(this.btn_ok, new EventDelegate.Callback(this.OnClick_Close));
	}

	private void OnClick_Close()
	{
		base.Close();
	}
}
