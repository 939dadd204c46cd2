/*
 * Runs as the root object of the client that survives scene loads. Awake sets up logging, saved
 * login data, packet handlers and the title movie. Update drives each frame by ticking the stage
 * system and several singletons, the server-move worker among them. It also watches for idle input
 * to send an away notice, routes the Escape key to a scene-specific exit prompt, and schedules
 * local pushes on pause and quit. Up to ten recent opponents are kept in player preferences. The
 * worldSection and serverSection tables live here and are read by CMovingServer through the object
 * found by name.
 */
#pragma warning disable 0618	// iTween 함수 이름 호환성 문제 경고창 숨김 
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

using GameMessage.Private;

using ValtaNix;
using Teldetec.Framework.Stage;
using PROTOCOL;
using ValtaNix.AuthServer;
using ValtaNix.CyletixAgent;

public class MainFramework : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the live instance so static code can reach it; null until the component has
	/// awoken.
	/// </summary>
	public static MainFramework _mainFrameWork = null;
	public static bool Is1stRunPassed { get; private set; }

	/// <summary>
	/// Refreshed every Update from TObjectManager's count; the attribute makes this private field
	/// visible in the inspector.
	/// </summary>
	[SerializeField]
	int objectCount;
	public int m_server = 0;
	public int m_channel = 0;
	public bool IsBanner = false;
	public bool IsNoticeList = false;
	public bool IsLoginLoop = false;
	public long starttime;
	public long endtime;
	public int worksoapcnt;

	public string ServerIP = "203.0.113.10";
	public int ServerPort = 9999;
	public enum eServerStatus
	{
		BLOCK = 0,
		UNBLOCK,
		CLOSE,
	}
	public eServerStatus ServerStatus = eServerStatus.UNBLOCK;

	public string SoapAddress = string.Empty;
	public string SoapAuthAddress = string.Empty;
	public string Authkey_relogin = string.Empty;

	/// <summary>
	/// Replaced in Awake by the bundle version when that parses to a nonzero integer.
	/// </summary>
	public int version = 1313;
	// The simulator's date_minute: a record's replay from before it is refused (none here).
	public string simulatordata = "0_0";

	private float _lastBackButtonTime = 0f;

	/// <summary>
	/// Tick of the last touch or mouse press, read through LeaveTimer; Update compares it with the
	/// current tick to spot an idle player.
	/// </summary>
	long leavetimer = PublicMethod.GetTick();
	/// <summary>
	/// Tick recorded when the app goes to the background.
	/// </summary>
	public long PauseTick = 0;
	public int NewBuildingInfo = 0;
	public bool IsGameSrvConnecting = false;
	
	/// <summary>
	/// Passed whole to the server selection form in UpdateWorldList.
	/// </summary>
	public ValtaNix.NDataSection worldSection;
	/// <summary>
	/// Server rows read by column position (unique, world ID, IP, port, state) in CMovingServer,
	/// which rewinds the section after each scan.
	/// </summary>
	public ValtaNix.NDataSection serverSection;

	public bool isPause;
	private static Dictionary<string, int> hs;

	public class recommend_gameserver_data
	{
		public int world_id;
		public string server_ip = string.Empty;
		public string server_port = string.Empty;
		public int server_unique;
		public int currentUserNum;
	}
	
	private int m_iEscapeCnt = 0;

	private bool isleavedisconnect = false;
	/// <summary>
	/// True from sending the away notice until the player confirms its message box; while true the
	/// idle check only restarts the timer.
	/// </summary>
	public bool IsLeaveDisconnect
	{
		get { return isleavedisconnect; }
		set { isleavedisconnect = value; }
	}

	void Awake()
	{
		// Below master level 98, normal and warning output of both loggers is switched off; higher
		// levels keep it.
		if (CUser.Instance.MasterLevel < 98)
		{
			NDebug.EnableNormal = false;
			NDebug.EnableWarning = false;
			MPLOG.enableL = false;
			MPLOG.enableW = false;
		}

		_mainFrameWork = this;

		Debug.Log("메모리 정리 시작");
		NrTSingleton<NrUtilManager>.Instance.getNrUtil().OtherAppKill();
		Debug.Log("메모리 정리 완료");
		// Keeps this object across scene loads, so its Update and the singletons it ticks run for
		// the whole session.
		DontDestroyOnLoad(this.gameObject);

		PROTOCOL.NrReceiveGame.RegisterReceivePacketFunction();


		// Hands the endless MainUpdate coroutine to the stage system as a common parallel task.
		Teldetec.Framework.Stage.StageSystem.AddCommonPararellTask(MainUpdate());

		// int.Parse throws if bundleVersion is not an integer; a value of 0 leaves the default
		// version in place.
		int iVersion = int.Parse(NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion);
		if (0 != iVersion)
		{
			version = iVersion;
		}

		NDebug.Log("Version : " + version);

		// Restores saved login data; missing keys give empty strings. The login ID is stored as
		// base64 of UTF-8 bytes, and an absent key decodes to an empty string.
		NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(PlayerPrefs.GetString("AuthKey", string.Empty));
		NrTSingleton<LoginStageWorker>.Instance.SetUserSN(PlayerPrefs.GetString("UserSN", string.Empty));
		NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("newuserid"))));

		// Plays the title movie from resources with LoginProgress's ResetOffset passed along, and
		// turns off progress rendering.
		NrTSingleton<MoviePlayer>.Instance.PlayFromResources("GT_Title.mp4", false, LoginProgress.Instance.ResetOffset);
		LoginProgress.Instance.IsRenderProgress = false;
		TableTextLoader.LoadFromResource("Systemlogin", "text_systemlogin", "ndt/text/");
	}

	/// <summary>
	/// Stores the device ID with the login worker first, then copies both SOAP endpoints from the
	/// project build settings.
	/// </summary>
	public void LoadServerInfo()
	{
		GetDeviceID();

		SoapAddress = NBuildSettings.Instance.GetApplier<BS_ProjectTT>().SoapAddress;
		SoapAuthAddress = NBuildSettings.Instance.GetApplier<BS_ProjectTT>().SoapAuthAddress;
	}

	void Start()
	{
		NDebug.Log("ServerStatus = " + ServerStatus);
	}


	void Update()
	{
		// Any touch or left mouse press restarts the idle timer.
		if (Input.touchCount > 0 || Input.GetMouseButton(0))
		{
			LeaveTimer = PublicMethod.GetTick();
		}
		NrTSingleton<NrUpdateProcessor>.Instance.MainUpdate();
		Teldetec.Framework.Stage.StageSystem.Update();
		objectCount = TObjectManager.GetObjCount();

		// After more than 600000 ticks without input, and only while RankingBattleAdviceManager
		// wants advice, the player is marked away once. A GS_LEFTSEAT_SET_NFY with Isleftseat 1
		// goes to the server, and a message box with its close button disabled waits for
		// on_network_notify.
		if (600000 < PublicMethod.GetTick() - LeaveTimer)
		{
			if (RankingBattleAdviceManager.Instance.GetWantAdvice())
			{
				if (!this.IsLeaveDisconnect)
				{
					NDebug.Log("Disconnect NetworkNotify");

					this.IsLeaveDisconnect = true;
					LeaveTimer = PublicMethod.GetTick();

					PROTOCOL.GAME.GS_LEFTSEAT_SET_NFY Leftseat = new PROTOCOL.GAME.GS_LEFTSEAT_SET_NFY();
					Leftseat.Isleftseat = 1;
					PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LEFTSEAT_SET_NFY, Leftseat);

					string title = ValtaNix.NTextManager.Instance.GetText("System", "227");
					string careful = ValtaNix.NTextManager.Instance.GetText("System", "228");
					NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, on_network_notify, null, title, careful);
					NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
				}
				else
				{
					// Already away: restart the timer so the notice is not sent again while the
					// box is open.
					LeaveTimer = PublicMethod.GetTick();
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// With pop-ups open, Escape goes to the UI form manager, but only once the tutorial is
			// finished; with none open it reaches this class's exit prompt.
			if (UIFormManager.Instance.GetPopUpUICount() > 0)
			{
				if (GlobalFunc.IsTutorialFinished())
				{
					UIFormManager.Instance.GetKeyDown_Escape();
				}
			}
			else
			{
				GetKeyDown_Escape();
			}
		}

		// Per-frame updates of network and session helpers; CMovingServer does work only after its
		// Activity has been called.
		NrTSingleton<KeepAliveSender>.Instance.Update();
		NrTSingleton<CAutoRelogin>.Instance.Update();
		NrTSingleton<CMovingServer>.Instance.Update();
		NrTSingleton<IdleTimeChecker>.Instance.Update();
	}

	public long LeaveTimer
	{
		set { leavetimer = value; }
		get { return leavetimer; }
	}

	public long random_send_packet_tick = PublicMethod.GetTick();

	/// <summary>
	/// Starts 1000 threads that each run ThreadLoginTest, then logs elapsed ticks; the end time is
	/// taken right after the threads start, not after they finish.
	/// </summary>
	public void Test_LoginSoapLoop()
	{
		starttime = PublicMethod.GetTick();
		worksoapcnt = 1000;
		for (int iCount = 0; iCount < 1000; iCount++)
		{
			System.Threading.Thread thread = new System.Threading.Thread(ThreadLoginTest);
			thread.Start();
		}
		endtime = PublicMethod.GetTick();
		NDebug.LogError("Login Test End = " + (endtime - starttime));
	}

	public void ThreadLoginTest()
	{
		long user_sn = 0;
		string istuteral_url = string.Empty;
		string authkey = string.Empty;
		SoapMemberAuth("tester0001@mail.example", "1111", "1", "tester0001@mail.example", ref user_sn, ref istuteral_url);
	}

	private void GetKeyDown_Escape()
	{
		// Acts only while m_iEscapeCnt is zero. Checks run in order, so a started battle in the
		// BATTLE scene wins. SIMBATTLE picks the siege or RTS prompt by the current quest type,
		// REPLAY asks to leave the replay, and anything else opens the exit dialog.
		if (m_iEscapeCnt == 0)
		{
			if (NrTSingleton<BattleRoom>.Instance.IsBattleStarted() && Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, FinishBattle, null, ValtaNix.NTextManager.Instance.GetText("interface", "600"), ValtaNix.NTextManager.Instance.GetText("System", "374"));
			}
			else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMBATTLE && QuestManager.Instance.GetIngQuestType() == QuestManager.eQuestType.QT_SIEGE)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnClickStoryExit_SIEGE, null, ValtaNix.NTextManager.Instance.GetText("System", "19"), ValtaNix.NTextManager.Instance.GetText("System", "20"));
			}
			else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMBATTLE && QuestManager.Instance.GetIngQuestType() == QuestManager.eQuestType.QT_RTS)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnClickStoryExit_RTS, null, ValtaNix.NTextManager.Instance.GetText("System", "19"), ValtaNix.NTextManager.Instance.GetText("System", "188"));
			}
			else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, FinishReplay, null, ValtaNix.NTextManager.Instance.GetText("interface", "600"), ValtaNix.NTextManager.Instance.GetText("interface", "512"));
			}
			else
			{
				UIFormManager.Instance.OpenUIForm<SpecialPanel_ExitDlg>("SpecialPanel_Exit", TsLoadRequest.LoadType.None);
			}

			Debug.Log(string.Format("Application One Tuch"));
		}
	}

	void QuitApplication(string strData)
	{
		Application.Quit();
	}

	/// <summary>
	/// Confirms the away notice: tells the server the player is back with Isleftseat 0 and clears
	/// IsLeaveDisconnect so the idle check can fire again.
	/// </summary>
	void on_network_notify(string userdata)
	{
		PROTOCOL.GAME.GS_LEFTSEAT_SET_NFY Leftseat = new PROTOCOL.GAME.GS_LEFTSEAT_SET_NFY();
		Leftseat.Isleftseat = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LEFTSEAT_SET_NFY, Leftseat);
		this.IsLeaveDisconnect = false;
	}

	/// <summary>
	/// In SIMBATTLE the stage is stopped through the forceQuit flag; elsewhere the battle room ends
	/// the battle. The attack dialog closes in both cases.
	/// </summary>
	void FinishBattle(string userdata)
	{
		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMBATTLE)
		{
			SimBattleStage.forceQuit = true;
		}
		else
		{
			NrTSingleton<BattleRoom>.Instance.EndBattle();
		}
		UIFormManager.Instance.CloseUIForm<AttackMainDlg>();
	}

	void OnClickStoryExit_RTS(string strData)
	{
		// Music and effect settings are saved before leaving.
		NrTSingleton<GameSetting>.Instance.save_music_sfx();

		// PVP quest battles only send result 0 to the quest manager and return before the PvP
		// dialog is closed.
		if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_QUEST)
		{
			NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(0);
			return;
		}
		
		// Alone in the room or in solo play the battle quits locally; with other players a dropout
		// request for this room ID goes to the server instead.
		if (SimBattleStage.battleRoom.GetUserCnt() == 1 || SimBattleStage.battleRoom.IsSoloPlay == true)
		{
			SimBattleStage.forceQuit = true;
		}
		else
		{
			PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ req = new PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ();
			req.i32RoomID = SimBattleStage.battleRoom.RoomID;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_REQ, req);
			NDebug.Log("GS_PVP_PLUNDER_DROPOUT_REQ");
		}
		UIFormManager.Instance.CloseUIForm<AttackMainPvPDlg>();
	}

	void OnClickStoryExit_SIEGE(string strData)
	{
		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMBATTLE)
		{
			SimBattleStage.forceQuit = true;
		}
		else
		{
			NrTSingleton<BattleRoom>.Instance.EndBattle();
		}
	}

	void FinishReplay(string strUserData)
	{
	    // RTS replays send scene position 2, clear the viewer's RTS flag and the sim battle room,
	    // then move to the PvP stage. Siege replays move to the territory stage, and other replay
	    // modes do nothing.
	    if(CUser.Instance.ReplayMode == CUser.eReplayMode.RM_RTS)
        {
			PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY Scene = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
			Scene.ScenePos = 2;
			SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, Scene);
			BattleRoomViewer.IsRTS = false;
			SimBattleStage.battleRoom = null;
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new PvPStage());
        }
        else if (CUser.Instance.ReplayMode == CUser.eReplayMode.RM_SIEGE)
        {
            Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
        }
	}

	void FixedUpdate()
	{
	}


	void LateUpdate()
	{
	}

	
	void OnApplicationPause(bool pause)
	{
		NDebug.LogError("OnApplicationPause = {0}", pause);
		// Going to the background records PauseTick and schedules the territory's local push
		// notifications.
		if (true == pause)
		{
			PauseTick = PublicMethod.GetTick();
			int frenzyGold;
			NrTSingleton<CTerritory>.Instance.LocalPush_GoldFull(out frenzyGold);
			NrTSingleton<CTerritory>.Instance.LocalPush_ProtectTimeRelease();
			NrTSingleton<CTerritory>.Instance.LocalPush_GeneralTreatmentComplete();
		}
		else
		{
			// On resume, each completed quest sends its reward request only when a play token is
			// held, otherwise a warning is logged; this check runs again on every resume.
			if (QuestManager.Instance.IsQuestComplete("001.01.080") == true)
			{
				if (false == string.IsNullOrEmpty(PlayRockManager.Instance._PlayRockToken))
				{
					ValtaNix.CyletixAgent.Connector.Instance.Playlock_Reward_REQ(Convert.ToInt64(NrTSingleton<LoginStageWorker>.Instance.GetUserSN()), "1173");
					NDebug.LogWarning("Send Playlock_Reward_REQ SIEGE Quest 10");
				}
				else
				{
					NDebug.LogWarning("Fail Playlock_Reward_REQ SIEGE Quest 10");
				}
			}
		
			if (QuestManager.Instance.IsQuestComplete("012.01.008") == true)
			{
				if (false == string.IsNullOrEmpty(PlayRockManager.Instance._PlayRockToken))
				{
					ValtaNix.CyletixAgent.Connector.Instance.Playlock_Reward_REQ(Convert.ToInt64(NrTSingleton<LoginStageWorker>.Instance.GetUserSN()), "1174");
					NDebug.LogWarning("Send Playlock_Reward_REQ RTS Quest 10");
				}
				else
				{
					NDebug.LogWarning("Fail Playlock_Reward_REQ RTS Quest 10"); 
				}
			}
		}
	}

	void OnApplicationQuit()
	{
		// Schedules the same local pushes as on pause, then promo end, auth end unless the login
		// worker reports it done, and quits the game network last.
		DebugMSG.Save("Matching");
		int frenzyGold;
		NrTSingleton<CTerritory>.Instance.LocalPush_GoldFull(out frenzyGold);
		NrTSingleton<CTerritory>.Instance.LocalPush_ProtectTimeRelease();
		NrTSingleton<CTerritory>.Instance.LocalPush_GeneralTreatmentComplete();
		//프로모 자원 끌경우 종료 API No42
        NrTSingleton<PromoManager>.Instance.getPromo().PromoEnd();
        
        if(NrTSingleton<LoginStageWorker>.Instance.GetAuthEndCheck() == false)
        {
            ValtaNix.AuthServer.Connector.Instance.AuthEnd();
        }

		PROTOCOL.BaseNet_Game.GetInstance().Quit();
	}

	public void AudioPlay(string strMute)
	{
		// A strMute of "1" forces mute and leaves the movie alone. Any other value reports the
		// movie finished and mutes only if the music setting is off. Example: "0" with MUSIC true
		// gives MusicMute(false).
		bool AudioPlayMute = (strMute == "1") ? true : false;

		bool bMovieFinished = !AudioPlayMute;
		if (bMovieFinished)
		{
			NrTSingleton<MoviePlayer>.Instance.OnMovieFinished();
		}

		if (false == AudioPlayMute)
		{
			AudioPlayMute = !AudioManager.Instance.MUSIC;
		}

		AudioManager.Instance.MusicMute(AudioPlayMute);
	}

	/// <summary>
	/// Yields on every step forever, so the parallel task never ends; it does no other work.
	/// </summary>
	IEnumerator MainUpdate()
	{
		while (true)
		{
			yield return true;
		}
	}

	public void RegisterGCM()
	{
		Debug.Log("_RegisterGCM()-> Push Token will be shown");
		NrTSingleton<NrPushManager>.Instance.getNrPush().RegisterGCM();
	}

	public void GetDeviceID()
	{
		NrTSingleton<LoginStageWorker>.Instance.SetDeviceID(NrTSingleton<NrUtilManager>.Instance.getNrUtil().getAndID());
	}

	public void OnAppQuit(string userData)
	{
		Application.Quit();
		NDebug.Log("Application Quit");
	}

	public bool SoapLoginBypassSelList()
	{
	    return true;
	}


	public bool SoapMemberSet(string id, string pw, out long user_sn)
	{
		user_sn = 0;
		return true;
    }

	public bool SoapWorldList()
	{
		return true;
	}

	public void UpdateWorldList()
	{
		// Opens the server selection form and hands it the master level, worldSection and the
		// recent world ID.
		SelectServerDlg dlg = UIFormManager.Instance.OpenUIForm<SelectServerDlg>("SelectServer_New", TsLoadRequest.LoadType.Resources);
		dlg.SetServerLists(NrTSingleton<CUser>.Instance.MasterLevel, worldSection, NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID());
	}

	public bool SoapWorldServerList(byte byWorldID)
	{
		return true;
	}

    public bool SoapMemberAuth( string id, string pw, string authplatformtype, string deviceid, ref long user_sn, ref string authkey )
	{
        return true;
	}

	public bool SoapMemberGuestIDSet(string id, string platformtype, string authplatformtype, string deviceid, string textid)
	{
		return true;
	}

	public bool SoapPassFind(string address, ref string result)
	{
		return true;
	}

	public bool MemberIns(string id, string pw, string platformtype, string authplatformtype, string deviceid, ref long userSn, ref string authKey)
	{
		return true;
	}

	public bool SoapWebViewCheck()
	{
		return true;
	}

	public bool SoapAuthKeyCheck()
	{
		return true;
	}

	private void _OnReceivePushToken(string token)
	{
		// Registers the push token under the current user SN and device ID; Convert.ToInt64 throws
		// if the stored SN is not numeric.
		ValtaNix.AuthServer.Connector.Instance.PushTokenSet(System.Convert.ToInt64(NrTSingleton<LoginStageWorker>.Instance.GetUserSN()), NrTSingleton<LoginStageWorker>.Instance.GetDeviceID(), token);
	}

	/// <summary>
	/// Reads slots recentbattleuser1 to 10. An absent key decodes to an empty string and is
	/// skipped, as is the player's own name, so names fill the array from index 0 and the rest
	/// stays null.
	/// </summary>
	public string[] GetRecentBattlePlayUsers()
	{
		string[] NickName = new string[10];

		int i = 0;
		for (int j = 1; j < 11; ++j)
		{
			string Key = string.Format("recentbattleuser{0}", j);
			string RecentString = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(Key)));
			if (RecentString != string.Empty)
			{
				// Splitting on '_' takes every piece but the last (the time) as the name, so a
				// nickname that contains '_' stays whole.
				string[] RecentInfo = RecentString.Split('_');
				RecentInfo[0] = string.Join("_", RecentInfo, 0, RecentInfo.Length - 1);

				if(true == CUser.Instance.CharName.Equals(RecentInfo[0]))
				{
					continue;
				}
				
				NickName[i] = RecentInfo[0];
				++i;
			}			
		}
		
		return NickName;
	}

	/// <summary>
	/// Makes three passes over the ten slots. It returns if the name is already stored, or else
	/// writes base64 "name_time" into the first empty slot, or else overwrites the slot holding the
	/// oldest time.
	/// </summary>
	public void AddRecentBattlePlayUser(string NickName)
	{
		bool IsUpdate = false;
		string Key = string.Empty;
		string Value = string.Empty;
		string EncodeValue = string.Empty;
		string RecentString = string.Empty;

		System.DateTime CompareTime = System.DateTime.Now;

		for (int i = 1; i < 11; ++i)
		{
			Key = string.Format("recentbattleuser{0}", i);
			RecentString = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(Key)));
			if (RecentString != string.Empty)
			{
				string[] RecentInfo = RecentString.Split('_');
				if (true == string.Join("_", RecentInfo, 0, RecentInfo.Length - 1).Equals(NickName))
				{
					NDebug.LogWarning("Already PlayerPrefs.GetString NickName = " + NickName);
					return;
				}
			}
		}
		
		for (int i = 1; i < 11; ++i)
		{
			Key = string.Format("recentbattleuser{0}", i);
			RecentString = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(Key)));
			// IsUpdate limits the write to the first empty slot; later empty slots are left alone.
			if (RecentString == string.Empty && false == IsUpdate)
			{
				Value = string.Format("{0}_{1}", NickName, CompareTime);
				EncodeValue = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Value));
				PlayerPrefs.SetString(Key, EncodeValue);
				NDebug.LogWarning("PlayerPrefs.SetString AddRecentBattlePlayUser = " + NickName +" "+ CompareTime);
				IsUpdate = true;
			}
		}

		//10개를 꽉체워서 가질때 가장 오래된 정보를 제거한다.
		if (false == IsUpdate)
		{
			int ChangeKeyIndex = 0;
			
			for (int i = 1; i < 11; ++i)
			{
				Key = string.Format("recentbattleuser{0}", i);
				RecentString = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(Key)));
				if(RecentString != string.Empty)
				{
					string[] RecentInfo = RecentString.Split('_');

					// The last '_' piece is the time written in DateTime's default format and
					// parsed back with Convert.ToDateTime. CompareTime starts at now, so the
					// strictly earliest entry wins and ties keep the lower slot. Example: all ten
					// slots full with slot 4 oldest gives ChangeKeyIndex 4.
					System.DateTime OldTime = System.Convert.ToDateTime(RecentInfo[RecentInfo.Length - 1]);
					if (OldTime < CompareTime)
					{
						CompareTime = OldTime;
						ChangeKeyIndex = i;
					}
				}					
			}
			Key = string.Format("recentbattleuser{0}", ChangeKeyIndex);
			Value = string.Format("{0}_{1}", NickName, System.DateTime.Now);
			EncodeValue = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Value));
			PlayerPrefs.SetString(Key, EncodeValue);
			NDebug.LogWarning("Old PlayerPrefs Change NickName = {0} ChangeKeyIndex = {1}", NickName, ChangeKeyIndex);
		}
	}


	public void IOS_SoapToken()
	{

	}

	/// <summary>
	/// Maps the status text to the enum; any other string, null included, falls back to UNBLOCK.
	/// </summary>
	private eServerStatus GetServerStatus(string status)
	{
		switch (status)
		{
			case "BLOCK":
				return eServerStatus.BLOCK;
			case "UNBLOCK":
				return eServerStatus.UNBLOCK;
			case "CLOSE":
				return eServerStatus.CLOSE;
		}

		return eServerStatus.UNBLOCK;
	}
}
