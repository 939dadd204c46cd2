/*
 * One text-input dialog serves three purposes chosen by SetType: setting the player's nickname,
 * inviting another player to the current PvP room by nickname, and entering a PvP room password.
 * SetType relabels the OK button, the input caption and the title from localized text.
 * BindUIControls binds those labels and then defaults to nickname mode, so SetType cannot run
 * before binding. On OK the active mode builds and sends its request packet. Nickname and invite
 * input is first checked for emptiness, a 10-character limit and filtered special characters, and
 * any failure shows a notice and leaves the dialog open.
 */
using System;

using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using Teldetec.Framework.Stage;

public class CharacterNameInsertDlg : UIForm
{
	public enum eType
	{
		NickName = 0,
		Invite = 1,

		RoomPassword,
	};

	/// <summary>
	/// Room to join in password mode. SetRoomID only stores it when the type is already
	/// RoomPassword, so SetType(eType.RoomPassword) must be called before SetRoomID.
	/// </summary>
	int _roomid;
	eType _type;
	UIButtonEx _buttonOk;
	UIButtonEx _buttonClose;

	CustomUIInput input_name;

	UILabel _LabelOK;
	UILabel _LabelTitle;
	UILabel _LabelInput;

	public CharacterNameInsertDlg()
	{
	}

	public override void BindUIControls()
	{
		this.BindControl( this.UIObject.transform, ref _buttonOk, "Button_OK" );		
		this.BindControl( this.UIObject.transform, ref _buttonClose, "CloseButton" );
		this.BindControl( this.UIObject.transform, ref input_name, "InputText" );

		// The label lookups follow the hierarchy: the OK text is under Button_OK, the title under
		// the Win child, and the caption is InputText's own "Label" child.
		this.BindControl( _buttonOk.transform, ref _LabelOK, "Label" );
		Transform _internalWindow = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Win" );
		this.BindControl( _internalWindow.transform, ref _LabelTitle, "Label_Title" );

		Transform internalInput = NkUtil.GetChildNoRecursive( this.UIObject.transform, "InputText" );
		this.BindControl( internalInput.transform, ref _LabelInput, "Label" );

		_buttonOk.option =UIButton.ButtonOptions.State_PlaySound;

		// The labels bound above must exist before this call, since SetType writes into them.
		SetType(eType.NickName);
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonOk, new EventDelegate.Callback(OnClickOK));
		BindEvent(_buttonClose, new EventDelegate.Callback(OnClickClose));
	}

	public void SetRoomID(int RoomID)
	{
		if (_type == eType.RoomPassword)
		{
			_roomid = RoomID;
		}
	} 


	public void SetType(eType type)
	{
		_type = type;
		string OK = string.Empty;
		string title = string.Empty;
		string input = string.Empty;

		switch (type)
		{
			case eType.NickName:
				_LabelOK.text = NTextManager.Instance.GetText("Interface", 309);	//OK
				_LabelInput.text  = NTextManager.Instance.GetText("Interface", 310);	//닉네임
				_LabelTitle.text = NTextManager.Instance.GetText("Interface", 311);	//닉네임 설정 
				break;
			case eType.Invite:
				_LabelOK.text = NTextManager.Instance.GetText("Interface", 425);	//초대
				_LabelInput.text = NTextManager.Instance.GetText("Interface", 426);	//상대방 닉네임
				// Invite mode reuses the nickname mode title text.
				_LabelTitle.text = NTextManager.Instance.GetText("Interface", 311);	//닉네임 설정 
				break;
			case eType.RoomPassword:
				_LabelOK.text = NTextManager.Instance.GetText("PvP", 127);			// 방 입장
				_LabelInput.text = NTextManager.Instance.GetText("Interface", 445);			// 암호
				_LabelTitle.text = NTextManager.Instance.GetText("Interface", 1581);			// 비밀번호 입력
				break;
		}

	}

	void OnClickClose()
	{
		// Clearing the input means the next use starts empty. The invite and password branches of
		// OnClickOK also finish here.
		input_name.value = string.Empty;
		UIFormManager.Instance.CloseUIForm<CharacterNameInsertDlg>(string.Empty);
	}


	void OnClickOK()
	{
		// The nickname branch never calls OnClickClose, so the dialog stays open after the request
		// is sent.
		if (_type == eType.NickName)
		{
			//이름 갯수가 10자?
			if ( input_name.value.Length == 0)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, NTextManager.Instance.GetText("System", 413)/*알림*/, NTextManager.Instance.GetText("System", 414), null);
				return;
			}
			else if	(input_name.value.Length > 10)
			{
				// Length counts UTF-16 chars, so a 10-character name passes and an 11-character
				// name shows the System 415 notice.
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, NTextManager.Instance.GetText("System", 413)/*알림*/, NTextManager.Instance.GetText("System", 415)/*10자 이하로 입력해 주세요.*/, null);
				return;
			}

			//필터링을 거치자.
			if (GlobalFunc.IsFilterSpecialCharacters(input_name.value.ToString()))
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, NTextManager.Instance.GetText("System", 413)/*알림*/, NTextManager.Instance.GetText("System", 416)/*사용할 수 없는 텍스트입니다.*/, null);
				return;
			}

			GS_NICKNAME_SET_REQ info = new GS_NICKNAME_SET_REQ();
			// The typed name is copied into the packet's NickName character field with
			// TKString.StringChar.
			TKString.StringChar(input_name.value.ToString(), ref info.NickName );
			PacketSender.SendNicknameSetReq( info );

			//닉네임을 입력받았을때 메인 UI가 검은색으로 나오는 부분때문에 메인 UI만 다시 그려준다.
			if (Scene.CurScene == Scene.Type.MAIN)	//MAIN에서만...
			{
				// Only in the MAIN scene is the main UI form fetched by prefab and root name and
				// reopened, as the comment above explains.
				MainDlg dlg = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6", "UI Root (2D)");
				if (null != dlg)
				{
					dlg.Open();
				}
			}
		}
		else if (_type == eType.Invite)
		{
			//이름 갯수가 10자?
			if ( input_name.value.Length == 0)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, NTextManager.Instance.GetText("System", 413)/*알림*/, NTextManager.Instance.GetText("System", 414), null);
				return;
			}
			else if	(input_name.value.Length > 10)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, NTextManager.Instance.GetText("System", 413)/*알림*/, NTextManager.Instance.GetText("System", 415)/*10자 이하로 입력해 주세요.*/, null);
				return;
			}

			//필터링을 거치자.
			if (GlobalFunc.IsFilterSpecialCharacters(input_name.value.ToString()))
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, NTextManager.Instance.GetText("System", 413)/*알림*/, NTextManager.Instance.GetText("System", 416)/*사용할 수 없는 텍스트입니다.*/, null);
				return;
			}

			
			// The invite carries the current room ID and password from CPvproom, the sender's UID
			// and name from CUser, and the typed name as the receiver.
			GS_PVP_INVITE_REQ req = new GS_PVP_INVITE_REQ();

			req.i32RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
			req.i64SendUID = NrTSingleton<CUser>.Instance.UID;
			TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref req.SendNick);
			TKString.StringChar(input_name.value.ToString(), ref req.RecvNick );
			TKString.StringChar(NrTSingleton<CPvproom>.Instance.PassWord, ref req.Password);
			PacketSender.SendPvpInviteReq(req);
			
			OnClickClose();
			return;
		}
		else if (_type == eType.RoomPassword)
		{
			// Password mode skips the text checks. The password is sent as typed, with the chosen
			// general kind and a fixed nation value of 1.
			int SelectGeneralKind = GlobalFunc.Get_PVP_SelectGeneralKind();
			int SelectGeneralKindNation = 1;

			GS_PVP_ENTERROOM_REQ req = new GS_PVP_ENTERROOM_REQ();
			req.i32RoomID = _roomid;
			req.i32SelectGeneral = SelectGeneralKind;
			req.bySelectGeneral_Nation = (byte)SelectGeneralKindNation;

			TKString.StringChar(input_name.value.ToString(), ref req.Password );
			PacketSender.SendPVPEnterBattleReq(req);

		
			OnClickClose();
			return;
		}		
	}
}
