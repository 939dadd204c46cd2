/*
 * A guild-name search box: opening it clears the input, and Search closes the form and hands the
 * typed text to the callback set through set_guild_search_delegate. That callback must be set
 * before Search is clicked.
 */
using UnityEngine;

public class GuildSearchDlg : UIForm
{
	//------------------------------------------------------
	// UI Contol 바인딩
	//------------------------------------------------------
	UIButton	btn_close;
	UIButton	btn_search;
	UIInput		input_guildName;

	GuildSearchDelegate		m_guildSearchDelegate;

	public override void BindUIControls()
	{
		BindControl(UIObject.transform,				ref input_guildName,	"Input_SearchGuildName",	0);
		BindControl(UIObject.transform,				ref btn_search	,		"Button_Search"	,			0);
		
		Transform relative_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(relative_win,			ref btn_close,		"CloseButton",	0);
	}
	public override void BindUIEvents()
	{
		BindEvent( btn_close,		OnClick_Close );
		BindEvent( btn_search,		OnClick_Search );
	}
	public override void SetControl ()
	{
	}
	public override void Open ()
	{
		base.Open ();
		input_guildName.value = string.Empty;
	}

	//------------------------------------------------------
	// 버튼 클릭
	//------------------------------------------------------
	void OnClick_Close()
	{
		Close();
	}

	void OnClick_Search()
	{
		Close();

		// An empty field is passed on as an empty string; no length check is made here.
		m_guildSearchDelegate( input_guildName.value );
	}

	public void set_guild_search_delegate( GuildSearchDelegate _delegate )
	{
		m_guildSearchDelegate = _delegate;
	}
}
