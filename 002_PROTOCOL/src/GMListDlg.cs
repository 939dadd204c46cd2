/*
 * Presents a debug panel of numbered buttons, each of which issues one server request or local
 * toggle, mostly by building a protocol packet and sending it through the shared SendPacket
 * instance. BindUIControls must run before BindUIEvents, since binding fills the Button array that
 * the event step reads by enum index. Several handlers read text from UIInput fields found under
 * their own button objects through GetInputContol. Some handlers defer the send to a message box
 * callback that receives a string userdata, and the reset callbacks finish by calling Logout.
 * Update runs every frame only to support pasting into one input field.
 */
using UnityEngine;
using System.Collections.Generic;

using PROTOCOL.GAME;
using System;
using ValtaNix;
using Teldetec.Framework.Stage;
using Simulator;

public class GMListDlg : UIForm
{
	private bool m_isActiveDebug;

	#region Enum
	/// <summary>
	/// Each value doubles as an index into Button. Event1 through Event29 must keep the values 1 to
	/// 29, because UIButton_Ex_BindControl fills those slots by loop index, not by enum name.
	/// </summary>
	enum eButton_Ex
	{
		BE_Buttone_Effect1 = 0,	/// FPS 보기 on,off
		BE_Button_Event1,
		BE_Button_Event2,
		BE_Button_Event3,
		BE_Button_Event4,
		BE_Button_Event5,
		BE_Button_Event6,
		BE_Button_Event7,
		BE_Button_Event8,
		BE_Button_Event9,
		BE_Button_Event10,
		BE_Button_Event11,
		BE_Button_Event12,
		BE_Button_Event13,
		BE_Button_Event14,
		BE_Button_Event15,
		BE_Button_Event16,
		BE_Button_Event17,
		BE_Button_Event18,
		BE_Button_Event19,
		BE_Button_Event20,
		BE_Button_Event21,
		BE_Button_Event22,
		BE_Button_Event23,
		BE_Button_Event24,
		BE_Button_Event25,
		BE_Button_Event26,
		BE_Button_Event27,
		BE_Button_Event28,
		BE_Button_Event29,
		BE_Button_MAX,
		BE_Button_Close,
		BE_MAX
	};


	/// <summary>
	/// Sized by BE_MAX, so it has 32 slots. Indices 0 to 29 hold Button_Effect1 and Button_Event1
	/// to 29, index 31 holds Button_Close, and index 30 (BE_Button_MAX) is not filled by
	/// UIButton_Ex_BindControl.
	/// </summary>
	private UIButtonEx[] Button = new UIButtonEx[(int)eButton_Ex.BE_MAX];
	#endregion

	/// <summary>
	/// Runs once per frame, only to poll the paste shortcut for the scene-name field under
	/// Button_Event8.
	/// </summary>
	public override void Update()
	{
		UpdateEventButton8();
	}
	public override void BindUIControls()
	{
		UIButton_Ex_BindControl();
	}
	/// <summary>
	/// Reads Button by index, so it relies on BindUIControls having filled those slots first.
	/// </summary>
	public override void BindUIEvents()
	{
		BindEvent(Button[(int)eButton_Ex.BE_Buttone_Effect1], OnClick_Button_Effect1);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event1], OnClick_Button_Event1);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event2], OnClick_Button_Event2);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event3], OnClick_Button_Event3);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event4], OnClick_Button_Event4);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event5], OnClick_Button_Event5);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event6], OnClick_Button_Event6);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event7], OnClick_Button_Event7);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event8], OnClick_Button_Event8);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event9], OnClick_Button_Event9);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event10], OnClick_Button_Event10);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event11], OnClick_Button_Event11);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event12], OnClick_Button_Event12);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event13], OnClick_Button_Event13);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event14], OnClick_Button_Event14);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event15], OnClick_Button_Event15);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event16], OnClick_Button_Event16);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event17], OnClick_Button_Event17);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event18], OnClick_Button_Event18);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event19], OnClick_Button_Event19);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event20], OnClick_Button_Event20);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event21], OnClick_Button_Event21);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event22], OnClick_Button_Event22);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event23], OnClick_Button_Event23);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event24], OnClick_Button_Event24);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event25], OnClick_Button_Event25);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event26], OnClick_Button_Event26);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event27], OnClick_Button_Event27);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event28], OnClick_Button_Event28);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Event29], OnClick_Button_Event29);
		BindEvent(Button[(int)eButton_Ex.BE_Button_Close], Close);
	}
	public override void Init()
	{
	}
	public override void Open()
	{
		base.Open();
	}
	public override void Close()
	{
		base.Close();
	}
	/// <summary>
	/// Looks up an input in two steps: first the direct child FindObject of the dialog root, then
	/// that child's own child InputName. If either step misses, it logs the pair and returns null;
	/// for example, (Button_Event6, Input_quest) resolves the quest field placed under that button.
	/// A transform found without a UIInput component yields null with no log.
	/// </summary>
	UIInput GetInputContol(string FindObject, string InputName)
	{
		Transform trans = UIObject.transform.FindChild(FindObject);
		
		if (trans == null)
		{
			Debug.LogError(string.Format("Not Find FindObject __{0}__{1}", FindObject, InputName));
			return null;
		}
		
		trans = trans.FindChild(InputName);
		
		if (trans == null)
		{
			Debug.LogError(string.Format("Not Find FindObject __{0}__{1}", FindObject, InputName));
			return null;
		}
		
		UIInput input = trans.GetComponent<UIInput>();
		return input;
	}
	/// <summary>
	/// The event buttons are bound in a loop that formats the names Button_Event1 to Button_Event29
	/// and stores each at index i, which matches the enum values. The effect and close buttons are
	/// bound by name outside the loop.
	/// </summary>
	void UIButton_Ex_BindControl()
	{
		BindControl(UIObject.transform, ref Button[ (int)eButton_Ex.BE_Buttone_Effect1], "Button_Effect1", 0);
		
		for (int i = 1; i < 30; i++)
		{
			BindControl(UIObject.transform, ref Button[ i ], string.Format("Button_Event{0}", i), 0);
		}
		
		BindControl(UIObject.transform, ref Button[ (int)eButton_Ex.BE_Button_Close ], "Button_Close", 0);
	}
	#region OnClick
	/// <summary>
	/// Flips ViewFPS, marks ViewFPSInit, announces the new state and opens or closes the
	/// MemoryCheck form to match it. The latency counter is flipped from its own current state
	/// rather than set from ViewFPS, so the two change together only if they started out matching.
	/// </summary>
	void OnClick_Button_Effect1()
	{
		GlobalFunc.ViewFPS = !GlobalFunc.ViewFPS;
		GlobalFunc.ViewFPSInit = true;
		GlobalFunc.SetSystemMessage("FpsView = " + GlobalFunc.ViewFPS, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
		MemoryCheckDlg memoryCheckDlg = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck");
		if(GlobalFunc.ViewFPS == false)
			memoryCheckDlg.Close();
		else
			memoryCheckDlg.Open();

		//패킷 Send/Recv 출력
		LatencyCounter.Instance.enabled = (LatencyCounter.Instance.enabled == false);
	}
	/// <summary>
	/// Sends a hunt item add request for one item of kind 300.
	/// </summary>
	void OnClick_Button_Effect2()
	{
		GS_HUNT_ITEM_ADD_REQ req = new GS_HUNT_ITEM_ADD_REQ();
		req.itemkind = 300;
		req.itemcount = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_HUNT_ITEM_ADD_REQ, req);
	}
	void OnClick_Button_Event1()
	{
	}
	/// <summary>
	/// Sends the quick cash request with its fixed PW string copied in by TKString.StringChar, then
	/// closes the dialog.
	/// </summary>
	void OnClick_Button_Event2()
	{
		GS_QUICKMAKECASH_REQ req = new GS_QUICKMAKECASH_REQ();
		TKString.StringChar("0506", ref req.PW);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUICKMAKECASH_REQ, req);
		Close();
	}
	/// <summary>
	/// Does nothing below master level 100. In the ground or battle scene it sends one quick make
	/// request. In any other scene it walks the RTS_NORMAL unit list and sends one reinforcement
	/// request for each unit that requires the RTS_Settlement building, each marked as a master
	/// order. The dialog closes in both branches but stays open when the level check fails.
	/// </summary>
	void OnClick_Button_Event3()
	{
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
			return;

		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.GROUND || Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE)
		{
			GS_QUICKMAKE_REQ req = new GS_QUICKMAKE_REQ();
			TKString.StringChar("0505", ref req.PW);
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUICKMAKE_REQ, req);
		}
		else
		{
			foreach (BaseTable.NrPvPMakeUnitInfo unitInfo in NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.GetUnitList(GameDef.eBattleType.RTS_NORMAL).Values)
			{
				if (unitInfo.requireBuildingKind != (short)GameDef.eBUILDING_ID.RTS_Settlement) continue;	/// 영지 건물 추가

				GS_PVP_REINFORCEMENT_SET_REQ sendPacket = new GS_PVP_REINFORCEMENT_SET_REQ();
				sendPacket.Kind			= unitInfo.unitKind;
				sendPacket.Type			= (short)PROTOCOL.PVP.eREINFORCEMENT_TYPE.REINFORCE_NORMAL;
				sendPacket.MasterOrder	= true;

				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_REINFORCEMENT_SET_REQ, sendPacket);
			}
        }
		Close();
	}

    /// <summary>
    /// This callback is handed to the message box by Event4; it ignores the userdata string and
    /// sends an empty restart request.
    /// </summary>
    private void on_restart_yes(string userdata)
    {
        GS_USER_RESTART_REQ kPacket = new GS_USER_RESTART_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_RESTART_REQ, kPacket);
    }

	/// <summary>
	/// Refuses while the user has a guild ID above zero. Otherwise it shows a confirmation box with
	/// on_restart_yes as the first callback and null as the second, then closes the dialog at once.
	/// The restart request is therefore sent from the callback, not from this method.
	/// </summary>
	void OnClick_Button_Event4()
	{
        if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
        {
            GlobalFunc.SetSystemMessage("동맹 후 탈퇴 후 재시작 할 수 있습니다.", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
            return;
        }

        string title = NTextManager.Instance.GetText("System", "391");
        string message = NTextManager.Instance.GetText("System", "392");
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_restart_yes, null, title, message);

        Close();
	}
	/// <summary>
	/// Sends one quest pass request for each quest kind from 1 up to and including ATTENDANCE, all
	/// in the BASIC package and group. If ATTENDANCE is 5, for example, five requests go out.
	/// </summary>
	void OnClick_Button_Event5()
	{
		// 완료까지 퀘스트 수행
		for (short i = 1; i <= (short)eQUESTKIND.ATTENDANCE; i++)
		{
			GS_GM_QUEST_PASS_REQ req = new GS_GM_QUEST_PASS_REQ();
			req.QuestPackageKind 	= (byte)GameDef.ePACKAGE_QUEST.BASIC;
			req.QuestGroupKind 		= (byte)GameDef.eQUEST_GROUP.BASIC;
			req.QuestKind 			= i;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GM_QUEST_PASS_REQ, req);
		}
		Close();
	}
	/// <summary>
	/// The single Input_quest text is parsed three times by QuestManager into package, group and
	/// kind, so its format is whatever those parsers accept. Unlike Event11, this handler still
	/// sends a kind of zero or less.
	/// </summary>
	void OnClick_Button_Event6()
	{
		UIInput input = GetInputContol("Button_Event6", "Input_quest");
		byte pkgKind = QuestManager.ParseQuestPackageKind(input.value);
		byte grpKind = QuestManager.ParseQuestGroupKind(input.value);
		short kind	= QuestManager.ParseQuestKind(input.value);

		GS_GM_QUEST_PASS_REQ req = new GS_GM_QUEST_PASS_REQ();
		req.QuestPackageKind = pkgKind;
		req.QuestGroupKind = grpKind;
		req.QuestKind = kind;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GM_QUEST_PASS_REQ, req);
		Close();
	}
	/// <summary>
	/// The split numbers (a record's replay code, date_id) name the replay, as the record's replay does.
	/// </summary>
	void OnClick_Button_Event7()
	{
		UIInput input = GetInputContol("Button_Event7", "Input_Num");
		// The text is split on underscores and only the first two parts are used. For abc_42, abc
		// is passed as the replay code and 42 is converted to Int64 to build the replay URL.
		string[] numbers = input.value.Split('_');

		SimReplayStage sim = new SimReplayStage(GlobalFunc.GetReplayURL(true, numbers[0], Convert.ToInt64(numbers[1])));
		StageSystem.ReserveMoveStage(sim);
		
		Close();
	}
	/// <summary>
	/// Needs both the quest number field and the scene name field to be filled. The scene name is
	/// matched exactly against SCENE_NAME in the ground table, taking GROUNDKIND from the first
	/// non-null entry that matches. The request carries the ground kind cast to short, and the
	/// dialog stays open afterwards.
	/// </summary>
	void OnClick_Button_Event8()
	{
		string value = GetInputContol("Button_Event8", "Input_EditNum").value;	//번호
		string strGroundKind = GetInputContol("Button_Event8", "Input_Scene").value;	//ex) 퀘스트 매칭 FirstGround ... BriquettesQuest


		if (string.IsNullOrEmpty(value))
		{
			return;
		}

		if (string.IsNullOrEmpty(strGroundKind))
		{
			return;
		}

		byte pkgKind = QuestManager.ParseQuestPackageKind(value);
		byte grpKind = QuestManager.ParseQuestGroupKind(value);
		short kind = QuestManager.ParseQuestKind(value);

		int anGroundKind = 0;

		foreach (NrGroundInfo info in NrTSingleton<TableGroundInfo>.Instance.GroundTable.Values)
		{
			if (info == null)
				continue;

			if (info.SCENE_NAME == strGroundKind)
			{
				anGroundKind = info.GROUNDKIND;
				break;
			}
		}


		// Fallback for names with no table match. A case-sensitive monster prefix takes the number
		// after its seven letters plus 9999, so monster12 gives 12 + 9999 = 10011. A home prefix
		// in any letter case gives 1.
		if(0 >= anGroundKind)
		{
			if (strGroundKind.StartsWith("monster"))
			{
				string strGroundMonsterKind = strGroundKind.Substring(7);
				anGroundKind = System.Convert.ToInt32(strGroundMonsterKind) + 9999;
			}

			if (strGroundKind.ToLower().StartsWith("home"))
			{
				anGroundKind = 1;
			}
		}
		
		// A name that is still unresolved, or a result of zero or less, ends the click with no
		// request.
		if (0 >= anGroundKind)
		{
			return;
		}

		// 퀘스트 번호에 해당하는 그라운드로 이동
		PROTOCOL.GAME.GS_QUEST_BUILD_POS_INFO_REQ req = new PROTOCOL.GAME.GS_QUEST_BUILD_POS_INFO_REQ();
		req.QuestPackageKind = pkgKind;
		req.QuestGroupKind = grpKind;
		req.QuestKind = kind;
		req.MapUniq = (short)anGroundKind;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BUILD_POS_INFO_REQ, req);
	}
	/// <summary>
	/// Parses the palace level field and rejects a level below the current palace level with text
	/// 261, or a level that has no SIEGE building entry for the palace kind with text 262. With a
	/// current level of 5, an input of 4 is rejected, while 5 or 6 go on to the table check. Parse
	/// failures land in the catch, which logs the message and leaves the dialog open; the dialog
	/// closes only after the request is sent.
	/// </summary>
	void OnClick_Button_Event9()
	{
		UIInput input = GetInputContol("Button_Event9", "Input_PalaceNum");

		try
		{
			if (Int32.Parse(input.value) < NrTSingleton<CTerritory>.Instance.GetPalaceLevel()) {
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 261), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
				return;
			}
			else {
				BaseTable.NrBuildingInfo rfTemp = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(
					GameDef.KIND_PALACE, Int32.Parse(input.value), BaseTable.NrBuildingInfoType.SIEGE);

				if (rfTemp == null) {
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 262), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
					return;
				}
			}

			GS_PLACELEVEL_GM_SET_REQ req = new GS_PLACELEVEL_GM_SET_REQ();
			req.PALACE_LEVEL = Int32.Parse(input.value);
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLACELEVEL_GM_SET_REQ, req);

			Close();
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
		}
	}
	/// <summary>
	/// Only shows a fixed system message; no request is sent.
	/// </summary>
	void OnClick_Button_Event10()
	{
		string message = string.Format("Function Removed!");
		GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
    }

	/// <summary>
	/// Parses the quest field the same way as Event6, but returns without sending when the parsed
	/// kind is zero or less. When the kind is valid, it sends the start request and closes the
	/// dialog.
	/// </summary>
	void OnClick_Button_Event11()
	{
		UIInput input = GetInputContol("Button_Event11", "Input_quest");
		string value = input.value;
		byte pkgKind = QuestManager.ParseQuestPackageKind(value);
		byte grpKind = QuestManager.ParseQuestGroupKind(value);
		short kind	 = QuestManager.ParseQuestKind(value);

		if (kind <= 0) return;

		GS_GM_QUEST_START_REQ req = new GS_GM_QUEST_START_REQ();
		req.QuestPackageKind = pkgKind;
		req.QuestGroupKind = grpKind;
		req.QuestKind = kind;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GM_QUEST_START_REQ, req);

		Close();
	}
	/// <summary>
	/// Sends a quest reset for the parsed package, group and kind without any check, and leaves the
	/// dialog open.
	/// </summary>
	void OnClick_Button_Event12()
	{
		UIInput input = GetInputContol("Button_Event12", "Input_quest");
		string value = input.value;
		byte pkgKind = QuestManager.ParseQuestPackageKind(value);
		byte grpKind = QuestManager.ParseQuestGroupKind(value);
		short kind	 = QuestManager.ParseQuestKind(value);

		GS_GM_QUEST_RESET_REQ req = new GS_GM_QUEST_RESET_REQ();
		req.QuestPackageKind = pkgKind;
		req.QuestGroupKind = grpKind;
		req.QuestKind = kind;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GM_QUEST_RESET_REQ, req);
	}
	void OnClick_Button_Event13()
	{
		string str = string.Format("SyncLog is deprecated. Use FrameHashLog");
	}
	/// <summary>
	/// Acts only while SimBattleStage has a battle room. The command is scheduled two simulation
	/// frames past the current one. The same frame, target UID, command type and value are sent to
	/// the server and also queued into the local simulator, so both receive the command for the
	/// same frame.
	/// </summary>
	void OnClick_Button_Event14()
	{
		if ( SimBattleStage.battleRoom != null )
		{
			// 건물 전부 파괴
			GS_SIEGE_GM_COMMAND_REQ sendPacket = new GS_SIEGE_GM_COMMAND_REQ();
			sendPacket.i32commandType	= 1;
			sendPacket.i32frame 		= SimBattleStage.battleRoom.SimFrame + 2;
			sendPacket.i32roomID		= SimBattleStage.battleRoom.RoomID;
			sendPacket.i64targetUid 	= NrTSingleton<CUser>.Instance.UID;
			sendPacket.i32value 		= 0;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGE_GM_COMMAND_REQ, sendPacket);
			SimBattleStage.simulator.EnqueSyncMessage(new SimMsgSiegeGMCommand(sendPacket.i32frame,sendPacket.i64targetUid, sendPacket.i32commandType, sendPacket.i32value));
			
			GlobalFunc.SetSystemMessage("GM - 건물 전부 파괴", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			Close();
		}
	}
	/// <summary>
	/// Sets the global battle mode and a test time of 180 before reserving a new SimBattleStage
	/// constructed with false; this handler does not close the dialog.
	/// </summary>
	void OnClick_Button_Event15()
	{
		GlobalFunc.battle_mode = "pvp_test";
		GlobalFunc.battleTest_time = 180; //60*3
		
		StageSystem.ReserveMoveStage(new SimBattleStage(false));
	}
	/// <summary>
	/// Reads the text from an Input child of the button that raised the click, found through
	/// UIButtonEx.current rather than through GetInputContol. It returns quietly if that child or
	/// its UIInput is missing. Empty text shows text 387; otherwise the text is passed as the
	/// message box userdata to send_gm_push.
	/// </summary>
	void OnClick_Button_Event16()
	{
		UnityEngine.Transform input = NkUtil.GetChildNoRecursive(UIButtonEx.current.transform, "Input");
        if (null == input) return;
        UIInput uiInput = input.GetComponent<UIInput>();
        if (null == uiInput) return;
		
		if (string.IsNullOrEmpty(uiInput.value))
		{
			string strMsg		= NTextManager.Instance.GetText("System", "387");
			GlobalFunc.SetSystemMessage( strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT );
			return;
		}

		string title		= NTextManager.Instance.GetText("System", "393");
		string message		= NTextManager.Instance.GetText("System", "394");
		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1, send_gm_push, null, title, message, uiInput.value );
	}

	/// <summary>
	/// Converts the confirmed text with TKString.StringChar into the packet's msg field and sends
	/// it.
	/// </summary>
	void send_gm_push(string userdata)
	{
		GS_GM_PUSH_SET_REQ req = new GS_GM_PUSH_SET_REQ();
		req.msg = TKString.StringChar(userdata);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GM_PUSH_SET_REQ, req);
	}

    void OnClick_Button_Event17()
    {
    }

	/// <summary>
	/// Opens the AttackSelect_New form and sets the territory's simulator battle flag before
	/// closing this dialog.
	/// </summary>
	void OnClick_Button_Event18()
	{
		UIForm Dlg = UIFormManager.Instance.GetUIForm<AttackSelect_NewDlg>("AttackSelect_New");
		Dlg.Open();

		// 시뮬레이트 시작/종료플래그 설정(한번만 설정하면 유효함)
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
		Close();
	}
	
	/// <summary>
	/// Below master level 100 it shows text 390 and the dialog stays open; otherwise it shows the
	/// debug message view and closes.
	/// </summary>
	void OnClick_Button_Event19()
	{
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "390"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}

		DebugMSG.Instance.Set_Show();
		Close();
	}

	/// <summary>
	/// Sends the same quick make request as the ground branch of Event3, but with a different fixed
	/// PW string. Callers below master level 100 get no message here, unlike in Event19.
	/// </summary>
	void OnClick_Button_Event20()
	{
		//마스터레벨이 100이상 인가
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
			return;

		GS_QUICKMAKE_REQ req = new GS_QUICKMAKE_REQ();
		TKString.StringChar("0504", ref req.PW);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUICKMAKE_REQ, req);
		Close();
	}

	/// <summary>
	/// Toggles observe mode on the user and reports the new value, formatted as True or False.
	/// </summary>
	void OnClick_Button_Event21()
	{
        NrTSingleton<CUser>.Instance.IsObserveMode = !NrTSingleton<CUser>.Instance.IsObserveMode;
        GlobalFunc.SetSystemMessage(string.Format("Observe Mode : {0}", NrTSingleton<CUser>.Instance.IsObserveMode), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
	}

	/// <summary>
	/// Sends one free, non-secret item make request for every MATERIAL item in the item table, each
	/// using that item's kind and level and a group number of 1000. An empty list sends nothing.
	/// </summary>
	void OnClick_Button_Event22()
	{
        List<BaseTable.NrItemInfo> resources = NrTSingleton<BaseTable.TableItem>.Instance.GetItemsbyType("MATERIAL");
		for (int i = 0; i < resources.Count; i++) 
		{
			GS_GM_ITEM_MAKE_REQ sendPacket = new GS_GM_ITEM_MAKE_REQ();
			sendPacket.Make_ItemKind	= resources[i].ITEM_KIND;
			sendPacket.Make_ItemLevel	= resources[i].ITEM_LV;
			sendPacket.Make_ItemGroupNum= 1000;
			sendPacket.isSecret			= false;
			sendPacket.isFree			= true;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GM_ITEM_MAKE_REQ, sendPacket);
		}
	}

	/// <summary>
	/// While the scene field has focus and either Control key and V are held, the clipboard is
	/// copied into both the label and the value. GetKey reports keys that are held down, so the
	/// copy repeats every frame the keys stay down, writing the same text again.
	/// </summary>
	void UpdateEventButton8()
	{
		UIInput uIInput = GetInputContol("Button_Event8", "Input_Scene");
		if (uIInput.isSelected)
		{
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
			{
				if (Input.GetKey(KeyCode.V))
				{
					uIInput.label.text = NGUITools.clipboard;
					uIInput.value = NGUITools.clipboard;
				}
			}
		}
	}

	/// <summary>
	/// Event23, 24 and 26 share one confirmation box and differ only in the userdata string (1, 2
	/// or 3), which rts_initialize converts to the byte Type of the reset notice.
	/// </summary>
	void OnClick_Button_Event23()
    {
        NDebug.LogWarning("OnClick_Button_Event23");
        string title = NTextManager.Instance.GetText("System", "383");
        string message = NTextManager.Instance.GetText("System", "257");
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, rts_initialize, null, title, message, "1");
    }

    void OnClick_Button_Event24()
    {
        NDebug.LogWarning("OnClick_Button_Event24");
        string title = NTextManager.Instance.GetText("System", "383");
        string message = NTextManager.Instance.GetText("System", "257");
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, rts_initialize, null, title, message, "2");
    }

    /// <summary>
    /// Joins the delete type and package kind fields with a pipe, so inputs 2 and 1 become 2|1;
    /// quest_initialize splits this back apart after confirmation.
    /// </summary>
    void OnClick_Button_Event25()
    {
        NDebug.LogWarning("OnClick_Button_Event25");
        UIInput input1 = GetInputContol("Button_Event25", "Input_DelType");
        UIInput input2 = GetInputContol("Button_Event25", "Input_QuestPackageKind");
        string value = string.Format("{0}|{1}", input1.value, input2.value);
        string title = NTextManager.Instance.GetText("System", "383");
        string message = NTextManager.Instance.GetText("System", "257");
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, quest_initialize, null, title, message, value);
    }

    void OnClick_Button_Event26()
    {
        NDebug.LogWarning("OnClick_Button_Event26");
        string title = NTextManager.Instance.GetText("System", "383");
        string message = NTextManager.Instance.GetText("System", "257");
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, rts_initialize, null, title, message, "3");
    }
	
	/// <summary>
	/// The field is parsed as an Int32 and cast to byte, which in the default unchecked context
	/// keeps only the low eight bits: 3 stays 3, while 257 becomes 1.
	/// </summary>
	void OnClick_Button_Event27()
	{
		// 공성전 State 증가
		GS_SIEGEGUILDBATTLE_STATE_INCREASE_NFY req = new GS_SIEGEGUILDBATTLE_STATE_INCREASE_NFY();
		UIInput input = GetInputContol("Button_Event27", "Input");
		
		req.byState = (byte)Int32.Parse(input.value);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGEGUILDBATTLE_STATE_INCREASE_NFY, req);
	}

	/// <summary>
	/// Reads its level from a field named Input_PalaceNum under Button_Event28. It accepts only
	/// levels from 1 to the SIEGE maximum that the unit table gives for kind 1030. With a maximum
	/// of 10, an input of 0 or 11 shows the range message, while 10 is sent.
	/// </summary>
	void OnClick_Button_Event28()
	{
		// 1030 수송함.
		GS_GM_DISPOSABLE_UNIT_SET_REQ req = new GS_GM_DISPOSABLE_UNIT_SET_REQ();
		UIInput input = GetInputContol("Button_Event28", "Input_PalaceNum");
		if(null == input) return;

		int nKind = 1030;
		int nMaxLv = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetTargetMaxLevel(nKind, BaseTable.NrUnitInfoType.SIEGE);

		int nLv = Int32.Parse(input.value);
		if(nLv <= 0 || nLv > nMaxLv)
		{
			GlobalFunc.SetSystemMessage(string.Format("레벨 범위 오류 min:{0} max:{1}", 1, nMaxLv), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}

		req.unitKind	= nKind;
		req.unitLevel	= nLv;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GM_DISPOSABLE_UNIT_SET_REQ, req);
	}

	/// <summary>
	/// In the editor the replay file is looked up by its plain name. On other platforms the name is
	/// replaced by its GetMD5 value, and the data file path is built from that hashed name under
	/// ndt/replay. The battle mode and test time are set before the replay stage is reserved.
	/// </summary>
	void OnClick_Button_Event29()
	{
		string fileName = string.Empty;

		// 에디터에서는 무조건 performance_siege로 실행해서 볼 수 있도록
		if ( TsPlatform.IsEditor == true ) 
		{
			fileName = "performance_siege.json";
		} else
		{
			fileName = ValtaNix.NDataReader.GetMD5("performance_siege.json");
		}
		       
		   
		string path = TsLoader.GetDataFilePath(string.Format("ndt/replay/{0}", fileName), true);

		GlobalFunc.battle_mode = "siege_test";
        GlobalFunc.battleTest_time = 180; //60*3

		SimReplayStage sim = new SimReplayStage(path, true);
		StageSystem.ReserveMoveStage(sim);

		Close();
	}

    /// <summary>
    /// Converts the userdata with Convert.ToByte, so it must be a numeric string from 0 to 255. It
    /// then sends the reset notice and logs out.
    /// </summary>
    void rts_initialize(string userdata)
    {
        GS_GM_CHOGI_DEL_SET_NFY req = new GS_GM_CHOGI_DEL_SET_NFY();
        req.Type = Convert.ToByte(userdata);
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GM_CHOGI_DEL_SET_NFY, req);
		Logout();
    }

    /// <summary>
    /// Expects userdata in the form type|package, as built by Event25, and converts each part with
    /// Convert.ToByte. Text without a pipe leaves temp with a single element, so reading temp[1]
    /// throws.
    /// </summary>
    void quest_initialize(string userdata)
    {
        string[] temp = userdata.Split('|');
        GS_GM_QUEST_DEL_SET_NFY req = new GS_GM_QUEST_DEL_SET_NFY();
        req.Type = Convert.ToByte(temp[0]);
        req.QuestPackageKind = Convert.ToByte(temp[1]);
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GM_QUEST_DEL_SET_NFY, req);
		Logout();
    }

	/// <summary>
	/// Looks up the settings form registered as GameSetting_New4 and calls its logout_clear. When
	/// that form is not found nothing happens here, although the reset notice has already been sent
	/// by the caller.
	/// </summary>
	void Logout()
	{
		GameSetting_NewDlg gameSetting_NewDlg = UIFormManager.Instance.GetUIForm<GameSetting_NewDlg>("GameSetting_New4");

		if (gameSetting_NewDlg != null)
		{
			gameSetting_NewDlg.logout_clear();
		}
	}

	#endregion
}
