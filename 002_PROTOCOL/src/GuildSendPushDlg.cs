/*
 * Lets a guild member send a push message to the guild, limited to ten per day, with the day
 * starting at 06:00 local time. The remaining count comes from the last send time and count held
 * by the guild manager. It is shown in a label on Open and on every Update call while the form is
 * visible. Sending needs non-empty text and a count above zero; it then sends the push packet and
 * posts the same text to guild chat.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using GAME;

public class GuildSendPushDlg : UIForm
{
	UIButton btn_send_push;
	UIButton btn_close;

	CustomUIInput input_message;
	UILabel	lb_remainedPushCount;

	public GuildSendPushDlg()
	{
	}

	public override void BindUIControls()
	{
		Transform	relative_win	= NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

		BindControl(relative_win,		ref btn_close,				"CloseButton",					0);
		BindControl(UIObject.transform,	ref btn_send_push,			"Guild_SendPush_Button_Yes",	0);
		BindControl(UIObject.transform, ref input_message,			"Input_Message",				0);
		BindControl(UIObject.transform, ref lb_remainedPushCount,	"Label_Count",					0);
	}

	public override void BindUIEvents()
	{
		BindEvent( btn_close,		OnClick_Close );
		BindEvent( btn_send_push,	OnClick_SendPush );
	}

	void OnClick_Close()
	{
		Close();
	}

	void UpdateUI()
	{
		// Without a guild (ID zero or below), the label is left untouched.
		if( NrTSingleton<NewGuildManager>.Instance.GetGuildID() <= 0L )	return;

		// 현재 사용 횟수
		string oringinalString	= ValtaNix.NTextManager.Instance.GetText("Interface", 1962);
		string ConvString		= string.Empty;

		NrTSingleton<CTextParser>.Instance.ReplaceParam( ref ConvString, oringinalString,
														 "param", GetRemainedPushCount()  );

		lb_remainedPushCount.text = ConvString;
	}

	public void Update()
	{
		if( Visible == false )	return;

		UpdateUI();
	}

	public override void Open()
	{
		base.Open ();
		input_message.value = string.Empty;

		UpdateUI();
	}

	//------------------------------------------------------
	void OnClick_SendPush()
	{
		// 비어있는 메세지 불가
		if( input_message.value.Length <= 0 )
		{
			// 메세지가 올바르지 않습니다.
			string strMsg	 = ValtaNix.NTextManager.Instance.GetText("Notify", "227");
			GlobalFunc.SetSystemMessage( strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}

		// 횟수 남았는지 체크
		if( GetRemainedPushCount() <= 0 )
		{
			// 사용가능한 횟수가 없음
			string strMsg	 = ValtaNix.NTextManager.Instance.GetText("Interface", "1963");
			GlobalFunc.SetSystemMessage( strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}

		GS_NEWGUILD_SEND_PUSH_REQ send_packet = new GS_NEWGUILD_SEND_PUSH_REQ();
		TKString.StringChar( input_message.value, ref send_packet.szPushText );
		send_packet.useCash = 0;	// PUSH 할 때 캐시를 사용 할 의사가 있으면 1로 한다.

		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_SEND_PUSH_REQ, send_packet );

		// 그리고 길드채팅으로도 보낸다.
		ChatManager.Instance.SendChatMassage (input_message.value, ChatManager.eChatType.CT_GUILD);
	}
	//------------------------------------------------------
	int GetRemainedPushCount()
	{
		// Start of the current push day: 06:00 today, or 06:00 yesterday before 6 a.m. For
		// example, at 03:00 the window began at 06:00 the previous day, 86400 seconds earlier.
		long cur_mkTime		= PublicMethod.mktime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 6, 0, 0);
		if(System.DateTime.Now.Hour < 6)
			cur_mkTime -= 24*60*60;
		
		long old_sendPushTime	= NrTSingleton<NewGuildManager>.Instance.GetSendPushTime();
		int	net_savedCount		= NrTSingleton<NewGuildManager>.Instance.GetSendPushCount();
		int cur_sendPushCount	= 0;
		// The stored count only applies if the last push fell inside the current window; otherwise
		// the day has rolled over and the count is zero. With a saved count of 3 inside the
		// window, 10 - 3 leaves 7.
		if( old_sendPushTime >= cur_mkTime )
			cur_sendPushCount	= net_savedCount;

		return 10 - cur_sendPushCount;
	}
	//------------------------------------------------------
	public void ClearInputMessage()
	{
		input_message.value = string.Empty;
	}
}
