/*
 * Chat panel handlers: opening sets the user's IsChatOpen flag, closing closes the panel named
 * "Open", and the tab toggle handlers return early when switched off.
 */
using UnityEngine;


using PROTOCOL;
using static GameDef;

using PROTOCOL.GAME;

using ValtaNix;

public class UIEventChat : MonoBehaviour {
	void Start()
	{
	}

	void Update()
	{
	}

	public void OnClickUIOpen()
	{
		NrTSingleton<CUser>.Instance.IsChatOpen = true;
	}

	void OnClickUIClose(GameObject sender)
	{
		UITool.ClosePanel("Open");
	}

	/// <summary>
	/// UIToggle.current.value is false for a toggle being turned off, so only the switch-on event
	/// passes this check.
	/// </summary>
	public void OnClickChatGuild()
    {
		bool Close = UIToggle.current.value;
		if (false == Close) return;
    }

	enum eTabType
	{
		NONE		= 0,
		ALLCHAT		= 1,
		GUILDCHAT	= 2,
	}
	public void OnClickChatAll()
	{
		bool Close = UIToggle.current.value;
		if (false == Close) return;
	}
	
	public void OnClickToChatAll()
	{
	}

	public void OnClickToChatGuild()
    {
		bool Close = UIToggle.current.value;
		if (false == Close) return;
    }

	public void OnClickChatEnter()
    {
    }
}
