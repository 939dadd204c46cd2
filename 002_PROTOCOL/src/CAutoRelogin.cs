/*
 * Watches the game socket with a state machine that Update advances at most once per 1000 ticks.
 * When the socket is lost, it reconnects, waits for the encryption key, then sends a relogin
 * request with the stored uid and auth key. The callbacks OnReceivedEncryptKey,
 * OnReloginSuccessed, OnReloginRetry and OnReloginFailed, plus the message box's Yes_Delegate,
 * move it between states. Within this class, outgoing packets are blocked while connecting and
 * waiting, and unblocked only for the relogin packet and after success or failure. Siege battles
 * are frozen during reconnection and resumed on success; a separate PVP check forces a disconnect
 * if its timestamp grows too old.
 */
using UnityEngine;
using ValtaNix;

public class CAutoRelogin : NrTSingleton<CAutoRelogin>
{
	public struct ReloginData
	{
		public long uid;
		public string authkey;
	}
	
	/// <summary>
	/// Filled by SetReloginData; if it is never set, the relogin packet carries the default uid 0
	/// and a null auth key.
	/// </summary>
	ReloginData relogin_data;
	
	/// <summary>
	/// The declaration order matters: Update uses &lt;= to treat every state from RECONNECTING
	/// onward as needing a live socket.
	/// </summary>
	enum eAUTORELOGIN_STATE
	{
		E_AUTORELOGIN_STATE_DETECT_DISCONNECT,
		E_AUTORELOGIN_STATE_ASK_RECONNECTING,
		E_AUTORELOGIN_STATE_RECONNECTING,
		E_AUTORELOGIN_STATE_WAITING_ENCRYPTKEY,
		E_AUTORELOGIN_STATE_TRYING_RELOGIN,
		E_AUTORELOGIN_STATE_WAITING_RELOGIN,
		E_AUTORELOGIN_STATE_RELOGINED,
	};
	
	/// <summary>
	/// While false, Update returns right after its throttle.
	/// </summary>
	bool m_bIsActivity = false;
	
	public long m_tickCount = 0;
	
	/// <summary>
	/// Counts failed connect attempts; the third failure (count 3 &gt; 2) brings up the retry box.
	/// </summary>
	public byte m_reconnect_cnt = 0;
    /// <summary>
    /// Zero means no PVP check is pending.
    /// </summary>
    public long m_lPVP_DisConnectTickCount;
	eAUTORELOGIN_STATE m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_DETECT_DISCONNECT;
	
	CAutoRelogin() {}
	
	public bool Initialize()
	{
		SetActivity(false);
		return true;
	}
	
	/// <summary>
	/// Turning the watcher on or off resets the state to DETECT_DISCONNECT and restarts the
	/// throttle, so the next check comes at least 1000 ticks later.
	/// </summary>
	public void SetActivity(bool bIsActivity)
	{
		if (bIsActivity)
		{
			if(NrGlobalReference.Instance.IsEnableLog == true)
				NDebug.LogWarning("[CAutoRelogin] Set Activity True");
		}
		else
		{
			if(NrGlobalReference.Instance.IsEnableLog == true)
				NDebug.LogWarning("[CAutoRelogin] Set Activity false");
		}
		
		m_bIsActivity = bIsActivity;
		m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_DETECT_DISCONNECT;
		m_tickCount = PublicMethod.GetTick();
	}
	
	public void SetReloginData(ReloginData _relogin_data)
	{
		relogin_data = _relogin_data;
	}
	
	public bool IsWaitingEncryptKey()
	{
		if (m_eAutoReloginState == eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_WAITING_ENCRYPTKEY)
			return true;
		
		return false;
	}

	/// <summary>
	/// Restores timeScale, which a siege freeze set to 0, and goes back to RECONNECTING; the
	/// counter is already 0, so three fresh tries follow.
	/// </summary>
	public void Yes_Delegate(string userdata)
	{
		Time.timeScale = 1.0f;
		m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_RECONNECTING;
	}
	
	void No_Delegate(string userdata)
	{
		OnReloginFailed();
	}

	/// <summary>
	/// Shows no question box: it freezes a siege battle, closes the special panel, shows the
	/// reconnect spinner and moves straight to RECONNECTING with the counter reset.
	/// </summary>
	void askReconnection()
	{
		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.SIEGE)
		{
			// OnReloginSuccessed undoes both the timeScale of 0 and simulatorStop.
			Time.timeScale = 0.0f;
			SimBattleStage.battleRoom.simulator.simulatorStop = true;
		}

		SpecialMsgBoxDlg specialMessageDlg = UIFormManager.Instance.FindUIForm<SpecialMsgBoxDlg>("SpecialPanel");
		if (specialMessageDlg != null && specialMessageDlg.Visible == true)
		{
			specialMessageDlg.Close(1);
		}

		string strMessage = ValtaNix.NTextManager.Instance.GetText("Interface", "181");
		string strTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "180");

		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.RECONNECT);

		m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_RECONNECTING;
		m_reconnect_cnt = 0;
	}


    private void PVP_Battle_DisConnect_Check()
    {
        if (m_lPVP_DisConnectTickCount == 0)
        {
            return;
        }

        // With a stamp of 100000, the disconnect happens once GetTick passes 135000; the stamp is
        // cleared first, so this fires once.
        if (m_lPVP_DisConnectTickCount + 35000 < PublicMethod.GetTick())
        {
			m_lPVP_DisConnectTickCount = 0;
			if(!GlobalFunc.GetIsOpenDisconnectMsg() )
			{
				//다시한번 체크해보고 디스커넥트 시킨다
				Debug.LogError("전략전투 - 싱크패킷을 받지 못해 로비로 강제 이동합니다");
                 // The resulting null socket is picked up by the state machine on a later pass.
                 PROTOCOL.BaseNet_Game.GetInstance().Disconnect();	     
			}
        }
    }

	public void Update()
	{
		// If the last run was at 5000, nothing happens until GetTick reaches 6000.
		if (m_tickCount + 1000 > PublicMethod.GetTick())
			return;
		
		// The tick is updated before the activity check, so inactive passes still use up the
		// interval.
		m_tickCount = PublicMethod.GetTick();
		
		// 재접속 검사를 하지 않는 경우 넘김
		if (m_bIsActivity == false)
			return;	

        PVP_Battle_DisConnect_Check();

		// A socket lost while waiting for the key or the relogin result restarts connecting;
		// m_reconnect_cnt is not reset here.
		if (eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_RECONNECTING <= m_eAutoReloginState)
		{
			if (PROTOCOL.BaseNet_Game.GetInstance().GetSocket() == null)
			{
				m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_RECONNECTING;
			}
		}
		
		switch(m_eAutoReloginState)
		{
		case eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_DETECT_DISCONNECT :
			// 연결이 떨어지지 않았으면 넘김
			if (PROTOCOL.BaseNet_Game.GetInstance().GetSocket() != null)
				return;
			
			// The actual connect attempt happens on the next pass, one throttle interval later.
			askReconnection();
		
			if (NrGlobalReference.Instance.IsEnableLog == true)		
				NDebug.LogWarning("[CAutoRelogin] Disconnected");

			m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_RECONNECTING;

			break;
		case eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_ASK_RECONNECTING :
			// 재접속 여부 물어보는 중
			break;
		case eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_RECONNECTING :
			Debug.Log("재연결 시도중");
			if (NrGlobalReference.Instance.IsEnableLog == true)		
				NDebug.LogWarning("[CAutoRelogin] trying to connect to server");

			if(PROTOCOL.BaseNet_Game.GetInstance().ReConnectServer())
			{
				if (NrGlobalReference.Instance.IsEnableLog == true)						
					NDebug.LogWarning("[CAutoRelogin] server connected");
				
				m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_WAITING_ENCRYPTKEY;
				
				if (NrGlobalReference.Instance.IsEnableLog == true)
					NDebug.LogWarning("[CAutoRelogin] waiting encrypt key");
				
				// Sends stay blocked until the key arrives and OnReceivedEncryptKey moves the
				// state on.
				PROTOCOL.SendPacket.GetInstance().SetBlockSendPacket(true);
			}
			else
			{
				if (NrGlobalReference.Instance.IsEnableLog == true)						
					NDebug.LogWarning("[CAutoRelogin] server not connected");

				m_reconnect_cnt++;

				if (m_reconnect_cnt > 2)
				{
					// The box asks whether to try again; its Yes (Yes_Delegate) starts the next tries.
					m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_ASK_RECONNECTING;

					string strMessage = ValtaNix.NTextManager.Instance.GetText("SystemLogin", 40);
					string strTitle = ValtaNix.NTextManager.Instance.GetText("SystemLogin", 39);

					SpecialMsgBoxDlg specialMessageDlg = UIFormManager.Instance.FindUIForm<SpecialMsgBoxDlg>("SpecialPanel");
					if (specialMessageDlg != null && specialMessageDlg.Visible == true)
					{
						specialMessageDlg.Close(1);
					}

					NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, new ButtnEventDelegate(Yes_Delegate), null, strTitle, strMessage);
					// The close button is disabled and no second handler is passed, so only Yes
					// leads anywhere; until then the state stays ASK_RECONNECTING.
					NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
					GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.RECONNECT);
					NrTSingleton<LoginStageWorker>.Instance.SetRelogin (true);
					m_reconnect_cnt = 0;
				}
				else
				{
					m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_RECONNECTING;//3회까지만 시도하자 ㅠㅠ
				}
			}
			
			break;
		case eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_WAITING_ENCRYPTKEY :
			// 암호화 키 대기중
			break;
		case eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_TRYING_RELOGIN :
			// Sends are unblocked only long enough for the relogin packet, then blocked again
			// until OnReloginSuccessed.
			PROTOCOL.SendPacket.GetInstance().SetBlockSendPacket(false);

			PROTOCOL.GAME.GS_RELOGIN_REQ pak = new PROTOCOL.GAME.GS_RELOGIN_REQ();
			pak.UID = relogin_data.uid;
			TKString.StringChar(relogin_data.authkey, ref pak.AuthKey);
			PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.ePACKET_ID.GS_RELOGIN_REQ, pak);

			PROTOCOL.SendPacket.GetInstance().SetBlockSendPacket(true);

			// OnReloginRetry sends the state back to TRYING_RELOGIN to resend; OnReloginFailed
			// gives up.
			m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_WAITING_RELOGIN;
			
			if (NrGlobalReference.Instance.IsEnableLog == true)		
				NDebug.LogWarning("[CAutoRelogin] send relogin packet to server");
			
			break;
		case eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_WAITING_RELOGIN :
			// 재접속 결과 대기중
			break;
		case eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_RELOGINED :
			// RELOGINED lasts one pass before watching for a disconnect again.
			m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_DETECT_DISCONNECT;
			
			break;
		}
	}
	
	public void OnReceivedEncryptKey()
	{
		// Sets TRYING_RELOGIN whatever the current state, so the packet goes out on the next
		// Update pass.
		m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_TRYING_RELOGIN;
		
		if (NrGlobalReference.Instance.IsEnableLog == true)		
			NDebug.LogWarning("[CAutoRelogin] encrypt key received");
	}
	
	public void OnReloginSuccessed()
	{
		m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_RELOGINED;

		if (NrGlobalReference.Instance.IsEnableLog == true)		
			NDebug.LogWarning("[CAutoRelogin] relogin successed");
		
		PROTOCOL.SendPacket.GetInstance().SetBlockSendPacket(false);


		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.SIEGE)
		{
			Time.timeScale = 1.0f;
			SimBattleStage.battleRoom.simulator.simulatorStop = false;

			// After a siege resumes, the validation request is sent with bfid 0.
			PROTOCOL.GAME.GS_RELOGIN_SIEGEBATTLE_VAILD_REQ pak = new PROTOCOL.GAME.GS_RELOGIN_SIEGEBATTLE_VAILD_REQ();
			pak.bfid = 0;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RELOGIN_SIEGEBATTLE_VAILD_REQ, pak);

			NDebug.LogError("GS_RELOGIN_SIEGEBATTLE_VAILD_REQ");
		}

        // battleRoom is checked for null before IsSoloPlay is read; the room ID and latest sync
        // frame let the PVP room take the player back.
        if (BattleRoomViewer.BattleType == Simulator.SimBattleRoom.eBattleType.RTS 
            && SimBattleStage.battleRoom != null
            && SimBattleStage.battleRoom.IsSoloPlay == false )
        {//PVP 재접속 패킷을 날림
            PROTOCOL.GAME.GS_PVP_REENTER_REQ packet = new PROTOCOL.GAME.GS_PVP_REENTER_REQ();
            packet.Room_ID = NrTSingleton<CPvproom>.Instance.RoomID;
            packet.SyncFrame  = SimBattleStage.battleRoom.recentsyncframe;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_REENTER_REQ, packet);
        }


		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}

	public void OnReloginRetry()
	{
		m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_TRYING_RELOGIN;
	}

	public void OnReloginFailed()
	{
		// SetActivity(false) below stops the watcher; sends are unblocked and a move to LoginStage
		// is reserved with relogin marked.
		m_eAutoReloginState = eAUTORELOGIN_STATE.E_AUTORELOGIN_STATE_DETECT_DISCONNECT;

		SetActivity(false);
		PROTOCOL.SendPacket.GetInstance().SetBlockSendPacket(false);
		NrTSingleton<LoginStageWorker>.Instance.SetRelogin (true);
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new LoginStage());
	}
}	
