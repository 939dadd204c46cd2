/*
 * Shows up to two notice lines, looked up by key in the "Notify" text group, and controls the
 * color and alpha of a portrait backdrop sprite, including fades. BindUIControls must run first
 * because every other method uses the fields it binds.
 */
using UnityEngine;

public class QuestWarningDlg : UIForm
{
	private UILabel		lb_text;
	private UILabel		lb_text2;
	private UISprite	spr_selectPortrait;
	private UIWidget	widget_selectPortrait;
	
	public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref lb_text,		"Label_Text");
		BindControl(UIObject.transform, ref lb_text2,		"Label_Text2");
		BindControl(UIObject.transform, ref spr_selectPortrait,		"Sprite (Bac_SelectPortrait)");
		
		widget_selectPortrait = spr_selectPortrait.GetComponent<UIWidget>();
	}
	
	/// <summary>
	/// An empty key leaves that label untouched and does not hide it; inactive_text hides both
	/// labels.
	/// </summary>
	public void set_text(string textkey1, string textkey2)
	{
		if(textkey1 != string.Empty)
		{
			lb_text.text = ValtaNix.NTextManager.Instance.GetText("Notify", textkey1, string.Empty);
			lb_text.gameObject.SetActive(true);
		}
		
		if(textkey2 != string.Empty)
		{
			lb_text2.text = ValtaNix.NTextManager.Instance.GetText("Notify", textkey2, string.Empty);
			lb_text2.gameObject.SetActive(true);
		}
	}
	
	public void inactive_text()
	{
		lb_text.gameObject.SetActive(false);
		lb_text2.gameObject.SetActive(false);
	}
	
	public void set_selectPotrait_widget_color(Color color)
	{
		widget_selectPortrait.color = color;
	}
	
	public void set_selectPotrait_widget_alpha(float alpha)
	{
		spr_selectPortrait.alpha = alpha;
	}
	
	/// <summary>
	/// Fades from alpha 0 up to screen_alpha over playtime seconds. from is overwritten after
	/// Begin, so the start value is forced.
	/// </summary>
	public void fade_in(float playtime, float screen_alpha)
	{
		TweenAlpha ta = TweenAlpha.Begin(spr_selectPortrait.gameObject, playtime, screen_alpha);
		ta.from = 0.0f;
	}
	
	/// <summary>
	/// Starts at alpha 1, so fade_out(0.5, 0) goes from 1 to 0 in half a second.
	/// </summary>
	public void fade_out(float playtime, float screen_alpha)
	{
		TweenAlpha ta = TweenAlpha.Begin(spr_selectPortrait.gameObject, playtime, screen_alpha);
		ta.from = 1.0f;
	}
}
