/*
 * Extends the generic message box with a cost label and icon on the Yes button, showing a rice
 * amount or a localized jade text built from the amount. SetMessge stores the mode and the amount,
 * lets the base fill the title and contents, then calls set_data to render the cost. Both click
 * handlers may start a button delay, close this form and then report Yes or Close to the
 * MessageBox singleton; Close also discards any pending temporary territory building.
 */
using UnityEngine;

public class CashNoticeDlg : MessageBoxDlg
{
	enum eMODE
	{
		DEFAULT = 0,
		GOLD,
	}
	
	UILabel lb_cost;
	UISprite spr_icon;
	long value;
	eMODE mode = eMODE.DEFAULT;
	/// <summary>
	/// Delay passed to ButtonDelayManager on either click. It defaults to 0, and the checks use 0
	/// &lt;=, so a delay is started unless this is set to a negative value.
	/// </summary>
	private float m_fButtonDelayTime;

		
	public CashNoticeDlg()
	{
	}

	public override void BindUIControls()
	{
		base.BindUIControls();		
		// Both controls are looked up under the Yes button, so the prefab must have them as
		// children of Button_Yes.
		BindControl( btn_yes.transform, ref lb_cost, "Label_Cost");
		BindControl( btn_yes.transform, ref spr_icon, "Sprite (icon_06Jade)");
	}

	public override void BindUIEvents()
	{
		BindEvent( btn_yes, new EventDelegate.Callback(OnClick_Yes));
		BindEvent( btn_close, new EventDelegate.Callback(OnClick_Close));
	}

	public void set_data()
	{
		if (mode == eMODE.GOLD)
		{
			string color = "[ffd70f]";
			// The text turns red when the cost exceeds the current rice, e.g. value 500 with 300
			// rice gives "[ff2000]500". Otherwise it is gold, and N0 adds group separators.
			if (value > NrTSingleton<CTerritory>.Instance.GetRice()) {
				color = "[ff2000]";
			}
			lb_cost.text = string.Format("{0}{1:N0}", color, value);
			spr_icon.spriteName = "Icon_Rice";
		}
		else
		{
			// Jade mode puts the value into the "param" placeholder of a localized template
			// instead of formatting it directly.
			string strbuf = ValtaNix.NTextManager.Instance.GetText( "Interface", "1865");
			string strbuf2 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strbuf2, strbuf, "param", value);
			lb_cost.text = strbuf2;
			spr_icon.spriteName = "Icon_Jade";
		}
	}

	public void SetMessge( string title, string contents, long _value, bool isGold = false)
	{
		// Mode and value are assigned before set_data runs, because set_data reads both.
		mode = isGold ? eMODE.GOLD : eMODE.DEFAULT;
		value = _value;
		base.SetMessge(title, contents);
		set_data();
	}

	public void SetButtonDelayTime(float fTime)
	{
		m_fButtonDelayTime = fTime;
	}

	public void UpdateCashButton(string cash)
	{
		lb_cost.text = cash;
	}
		
	void OnClick_Yes()
	{
		if(0 <= m_fButtonDelayTime)
		{
			ButtonDelayManager.Instance.StartDelay(m_fButtonDelayTime, btn_yes);
		}

		UIFormManager.Inst.CloseUIForm<CashNoticeDlg>(string.Empty);
		NrTSingleton<MessageBox>.Instance.OnYes();
	}

	void OnClick_Close()
	{
		if(0 <= m_fButtonDelayTime)
		{
			// As in OnClick_Yes, the delay is applied to the Yes button, not to the close button.
			ButtonDelayManager.Instance.StartDelay(m_fButtonDelayTime, btn_yes);
		}
		
		// A temporary building held by the territory is deleted when the player backs out with
		// Close.
		CTerritoryBuilding Tbuilding = NrTSingleton<CTerritory>.Instance.GetTempBuildling();
		if (Tbuilding != null)
		{
			NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
		}

		UIFormManager.Inst.CloseUIForm<CashNoticeDlg>(string.Empty);
		NrTSingleton<MessageBox>.Instance.OnClose();
	}
}
