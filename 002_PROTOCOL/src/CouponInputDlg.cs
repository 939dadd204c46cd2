/*
 * Dialog for entering a coupon code: it clears the input on each Open, and OK sends the code to
 * the game server as a GS_COUPON_USE_REQ packet, then closes without waiting for a reply.
 */
using static GameDef;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;

public class CouponInputDlg : UIForm
{
	UIButton	m_btn_close;
	UIButton	m_btn_ok;
	UIInput		m_in_coupon;

	public override void BindUIControls()
	{
		this.BindControl<UIButton>(UIObject.transform, ref m_btn_ok, "Button_Yes");
		this.BindControl<UIInput>(UIObject.transform, ref m_in_coupon, "InputText1");
		{
			Transform trans_win = UIObject.transform.GetChildNoRecursive("Win");
			this.BindControl<UIButton>(UIObject.transform, ref m_btn_close, "CloseButton");
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(this.m_btn_close, OnClickClose);
		BindEvent(this.m_btn_ok, OnClickOK);
	}

	public override void Open()
	{
		base.Open();
		m_in_coupon.value = string.Empty;
	}

	#region Implementation 
	private	void OnClickClose()
	{
		Close();
	}

	private void OnClickOK()
	{
		// An empty field sends nothing and leaves the dialog open.
		if (string.IsNullOrEmpty(m_in_coupon.value))
		{
			return;
		}
		GS_COUPON_USE_REQ req = new GS_COUPON_USE_REQ();
		// The text is copied into the request's strCouponCode field before sending.
		TKString.StringChar(m_in_coupon.value, ref req.strCouponCode);
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COUPON_USE_REQ, req);
		Close();
	}
	#endregion
}
