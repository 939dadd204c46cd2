/*
 * Shows a notice whose text depends on CUser's isDayPlayTimeOverPopup flag. Both its yes and close
 * buttons close it, and every close resets the IdleTimeChecker.
 */
using UnityEngine;

public class NetworkNotifyDlg : UIForm
{
	protected UILabel lb_contents;

	protected UIButton btn_yes;

	protected UIButton btn_close;

	public override void BindUIControls()
	{
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		this.BindControl<UIButton>(childNoRecursive, ref this.btn_close, "CloseButton");
		this.BindControl<UILabel>(this.UIObject.transform, ref this.lb_contents, "Label_Contents");
		this.BindControl<UIButton>(this.UIObject.transform, ref this.btn_yes, "Button_Yes");
	}

	public override void BindUIEvents()
	{
		// Either button may be absent; each one that is found is bound to the same closing
		// handler.
		if (this.btn_yes != null)
		{
			base.BindEvent(this.btn_yes, new EventDelegate.Callback(this.OnClick_Yes));
		}
		if (this.btn_close != null)
		{
			base.BindEvent(this.btn_close, new EventDelegate.Callback(this.OnClick_Yes));
		}
	}

	public override void Open()
	{
		base.Open();
		// Logs the flag through the error channel on every open, before the text is chosen.
		NDebug.LogError("CUser.Instance.isDayPlayTimeOverPopup = {0}", new object[]
		{
			NrTSingleton<CUser>.Instance.isDayPlayTimeOverPopup
		});
		if (NrTSingleton<CUser>.Instance.isDayPlayTimeOverPopup)
		{
			this.lb_contents.text = ValtaNix.NTextManager.Instance.GetText("Interface", 510);
		}
		else
		{
			this.lb_contents.text = ValtaNix.NTextManager.Instance.GetText("Interface", 504);
		}
	}

	public override void Close()
	{
		base.Close();
		// Because both buttons route through this Close, every close path resets the idle timer.
		NrTSingleton<IdleTimeChecker>.Instance.Reset();
	}

	public void OnClick_Yes()
	{
		this.Close();
	}
}
