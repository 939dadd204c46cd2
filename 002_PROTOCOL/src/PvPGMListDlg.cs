/*
 * Builds a developer panel for a running PvP battle with twenty labelled toggle rows, a separate
 * map toggle and a few action buttons. BindUIControls finds each row under the Grid and Grid2
 * containers and stores its name label, checkbox button and caption label in parallel arrays that
 * share one index. It then wires each button to its own handler. Most handlers flip the matching
 * IsClick flag, call a debug hook on BattleRoomViewer or another global, and rewrite the row
 * caption from the flag. Three handlers are gated on master level and send a GM command packet for
 * the current room before closing the panel.
 */
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL;
using static GameDef;
using ValtaNix;
using Teldetec.Framework.Stage;

public class PvPGMListDlg : UIForm {

	private const string UI_NAME = "GMList_attack_debug";

	/// <summary>
	/// Name labels for the twenty grid rows: indices 0-9 are under Grid and 10-19 are under Grid2.
	/// </summary>
	UILabel[] Label_Name = new UILabel[20];

	/// <summary>
	/// Checkbox buttons, their caption labels and their on/off flags are parallel by index, and the
	/// extra slot 20 belongs to the Btn_MapOnOff control outside both grids.
	/// </summary>
	UIButton[] Button_On = new UIButton[21];
	UILabel[] Label_btn = new UILabel[21];
	bool[] IsClick = new bool[21];

	public PvPGMListDlg() { }

	// ----------------------------------------------------------------------------------
	public override void BindUIControls() 
	{
		Transform Grid = NkUtil.GetChildNoRecursive(UIObject.transform, "Grid");
		Transform child = null;
		// Rows 0-9 come from Grid, and row i is the child named Btn(i+1), so i = 0 looks up Btn1
		// and its label Label1.
		for( int i = 0; i < 10; ++i )
		{
			string strKey = string.Format("Btn{0}", i + 1);
			child = NkUtil.GetChildNoRecursive(Grid, strKey);

			string strChild = string.Format("Label{0}", i + 1);
			BindControl<UILabel>(child, ref Label_Name[i], strChild, 0 );

			// The checkbox and its caption are found under the row, and each row starts with
			// caption Off and flag false before the per-row overrides below.
			BindControl<UIButton>(child, ref Button_On[i], "Checkbox_ON", 0);
			BindControl<UILabel>(Button_On[i].transform, ref Label_btn[i], "ON_Label", 0);
			Label_btn[i].text = "Off";
			IsClick[i] = false;
		}

		Grid = NkUtil.GetChildNoRecursive(UIObject.transform, "Grid2");

		// The loop is bounded by Label_Name.Length (20), so this pass fills indices 10-19 from
		// Grid2; for example, i = 10 binds Btn11 and Label11, and index 20 is left for the map
		// button.
		for( int i = 10; i < Label_Name.Length; ++i )
		{
			string strKey = string.Format("Btn{0}", i + 1);
			child = NkUtil.GetChildNoRecursive(Grid, strKey);
			
			string strChild = string.Format("Label{0}", i + 1);
			BindControl<UILabel>(child, ref Label_Name[i], strChild, 0 );
			
			BindControl<UIButton>(child, ref Button_On[i], "Checkbox_ON", 0);
			BindControl<UILabel>(Button_On[i].transform, ref Label_btn[i], "ON_Label", 0);
			Label_btn[i].text = "Off";
			IsClick[i] = false;
		}

		// Each row gets its display name and its own handler, and the Button_On index here must
		// match the IsClick and Label_btn index used inside that handler.
		Label_Name[0].text = "유닛 보이기";
		BindEvent(Button_On[0], new EventDelegate.Callback(OnclickOn_1));

		Label_Name[1].text = "건물 보이기";
		BindEvent(Button_On[1], new EventDelegate.Callback(OnclickOn_2));

		Label_Name[2].text = "지형 보이기";
		BindEvent(Button_On[2], new EventDelegate.Callback(OnclickOn_3));

		Label_Name[3].text = "이펙트 On/Off";
		BindEvent(Button_On[3], new EventDelegate.Callback(OnclickOn_4));

		Label_Name[4].text = "유닛 AI";
		BindEvent(Button_On[4], new EventDelegate.Callback(OnclickOn_5));

		Label_Name[5].text = "유닛 보조 AI";
		BindEvent(Button_On[5], new EventDelegate.Callback(OnclickOn_6));

		Label_Name[6].text = "길찾기";
		BindEvent(Button_On[6], new EventDelegate.Callback(OnclickOn_7));

		Label_Name[7].text = "유닛 배치";
		// Row 7 starts with caption On while its flag is false, because its handler shows Off when
		// the flag is true.
		Label_btn[7].text = "On";
		BindEvent(Button_On[7], new EventDelegate.Callback(OnclickOn_8));

		Label_Name[8].text = "CPU 모드";
		BindEvent(Button_On[8], new EventDelegate.Callback(OnclickOn_9));

		Label_Name[9].text = "CPU 강제전투";
		BindEvent(Button_On[9], new EventDelegate.Callback(OnclickOn_10));

		Label_Name[10].text = "미니맵 UI On/Off";
		BindEvent(Button_On[10], new EventDelegate.Callback(OnclickOn_11));

		Label_Name[11].text = "CPU AI On/Off";
		BindEvent(Button_On[11], new EventDelegate.Callback(OnclickOn_12));

		Label_Name[12].text = "빠른생산 On/Off";
		BindEvent(Button_On[12], new EventDelegate.Callback(OnclickOn_13));

		Label_Name[13].text = "모든 UI On/Off";
		BindEvent(Button_On[13], new EventDelegate.Callback(OnclickOn_14));

		Label_Name[14].text = "사운드 On/Off";
		BindEvent(Button_On[14], new EventDelegate.Callback(OnclickOn_15));

		Label_Name[15].text = "1팀 자살";
		// Rows 15 and 16 start with a fixed caption instead of On/Off, because their handlers send
		// a one-shot server command instead of toggling.
		Label_btn[15].text = "적용전";
		BindEvent(Button_On[15], new EventDelegate.Callback(OnclickOn_16));

		Label_Name[16].text = "4배속";
		Label_btn[16].text = "적용전";
		BindEvent(Button_On[16], new EventDelegate.Callback(OnclickOn_17));

		Label_Name[17].text = "결과디버그";
		BindEvent (Button_On [17], new EventDelegate.Callback (OnclickOn_18));

		Label_Name[18].text = "메모리핵테스트";
		BindEvent (Button_On [18], new EventDelegate.Callback (OnclickOn_19));

		Label_Name[19].text = "맵핵테스트";
		BindEvent(Button_On[19], new EventDelegate.Callback(OnclickOn_20));

		Transform mapOnOff = NkUtil.GetChildNoRecursive(UIObject.transform, "Btn_MapOnOff");
		BindControl<UIButton>(mapOnOff, ref Button_On[20], "Checkbox_ON", 0);
		BindControl<UILabel>(Button_On[20].transform, ref Label_btn[20], "ON_Label", 0);
		Label_btn[20].text = "Off";
		// The map row starts with flag true and caption Off, which matches OnclickOn_21, where a
		// true flag shows Off.
		IsClick[20] = true;

		BindEvent(Button_On[20], new EventDelegate.Callback(OnclickOn_21));

		UIButton Sp_16 = null;
		// NKM is reused for two buttons; each BindEvent runs before the next BindControl
		// overwrites the local, so both buttons keep their own handler.
		UIButton NKM = null;

		BindControl<UIButton>(UIObject.transform, ref Sp_16, "Btn_Speed", 0 );
		BindEvent(Sp_16, new EventDelegate.Callback(OnclickSpeed));

		BindControl<UIButton>(UIObject.transform, ref NKM, "Btn_Rice", 0 );
		BindEvent(NKM, new EventDelegate.Callback(OnclickRice));

		Transform Win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

		UIButton Close = null;
		
		BindControl<UIButton>(Win, ref Close, "Button_Close", 0);
		BindEvent( Close, new EventDelegate.Callback(OnclickClose) );

		BindControl<UIButton>(UIObject.transform, ref NKM, "Button_Effect1", 0 );
		BindEvent(NKM, new EventDelegate.Callback(OnClickFPS));
	}

	// ----------------------------------------------------------------------------------
	public override void BindUIEvents() { }

	// ----------------------------------------------------------------------------------
	public override void Init() {}

	// ----------------------------------------------------------------------------------
	public override void SetControl() {}

	// ----------------------------------------------------------------------------------
	public override void Open() 
	{
		base.Open();
	}	
	public override void Close() 
	{ 
		base.Close();
	}

	public override void Hide() { base.Hide(); }
	public override void Show() { base.Show(); }

	private void OnclickOn_1()
	{
		// The viewer call takes no argument, so IsClick only decides which caption the row shows.
		BattleRoomViewer.Instance.Dbg_StopShowUnit();
		IsClick[0] = !IsClick[0];
		Label_btn[0].text = (IsClick[0] ? "On" : "Off");
	}
	private void OnclickOn_2()
	{
		BattleRoomViewer.Instance.Dbg_StopShowBuilding();
		IsClick[1] = !IsClick[1];
		Label_btn[1].text = (IsClick[1] ? "On" : "Off");
	}
	private void OnclickOn_3()
	{
		BattleRoomViewer.Instance.Dbg_StopShowTerrain();
		IsClick[2] = !IsClick[2];
		Label_btn[2].text = (IsClick[2] ? "On" : "Off");
	}
	private void OnclickOn_4()
	{
		// The flag is flipped before it is used, so disable takes the new value: the first click
		// sets it true, and the caption reads On while effects are disabled.
		IsClick[3] = !IsClick[3];
		InstantObjectManager.disable = IsClick[3];
		Label_btn[3].text = (IsClick[3] ? "On" : "Off");
	}
	private void OnclickOn_5()
	{
		BattleRoomViewer.Instance.Dbg_StopAiAIbehavior();
		IsClick[4] = !IsClick[4];
		Label_btn[4].text = (IsClick[4] ? "On" : "Off");
	}
	private void OnclickOn_6()
	{
		BattleRoomViewer.Instance.Dbg_StopAiBattleUnit();
		IsClick[5] = !IsClick[5];
		Label_btn[5].text = (IsClick[5] ? "On" : "Off");
	}
	private void OnclickOn_7()
	{
		BattleRoomViewer.Instance.Dbg_StopAiMoveTo();
		IsClick[6] = !IsClick[6];
		Label_btn[6].text = (IsClick[6] ? "On" : "Off");
	}
	private void OnclickOn_8()
	{
		BattleRoomViewer.Instance.Dbg_UnitCreate();
		IsClick[7] = !IsClick[7];
		// This caption is inverted compared with most rows: flag false shows On and flag true
		// shows Off.
		Label_btn[7].text = (IsClick[7] ? "Off" : "On");
	}
	private void OnclickOn_9()
	{
		BattleRoomViewer.Instance.Dbg_CpuMode();
		IsClick[8] = !IsClick[8];
		Label_btn[8].text = (IsClick[8] ? "On" : "Off");
	}
	private void OnclickOn_10()
	{
		BattleRoomViewer.Instance.Dbg_CpuAttack();
		IsClick[9] = !IsClick[9];
		Label_btn[9].text = (IsClick[9] ? "On" : "Off");
	}
	void OnclickOn_11()
	{
		AttackMainPvPDlg ui = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// The flag is passed before it flips, so the first click calls ShowMiniMap(false) and the
		// caption then changes to On.
		ui.ShowMiniMap(IsClick[10]);
		IsClick[10] = !IsClick[10];
		Label_btn[10].text = (IsClick[10] ? "On" : "Off");
	}
	private void OnclickOn_12()
	{
		BattleRoomViewer.Instance.Dbg_StopAiCpuAi();
		IsClick[11] = !IsClick[11];
		Label_btn[11].text = (IsClick[11] ? "On" : "Off");
	}
	private void OnclickOn_13()
	{
		BattleRoomViewer.Instance.Dbg_FastMake();
		IsClick[12] = !IsClick[12];
		Label_btn[12].text = (IsClick[12] ? "On" : "Off");
	}
	private void OnclickOn_14()
	{
		AttackMainPvPDlg ui = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// SetActive receives the flag before it flips, so the first click deactivates the whole
		// main PvP UI and the caption reads On; the second click reactivates it.
		ui.UIObject.SetActive(IsClick[13]);
		IsClick[13] = !IsClick[13];
		Label_btn[13].text = (IsClick[13] ? "On" : "Off");
	}
	private void OnclickOn_15()
	{
		IsClick[14] = !IsClick[14];
		// As with the effect row, the new flag value goes to AudioManager.disable, so On means
		// sound is disabled.
		AudioManager.Instance.disable = IsClick[14];
		Label_btn[14].text = (IsClick[14] ? "On" : "Off");
	}
	private void OnclickOn_16()
	{
		// A MasterLevel below 100 shows a system message and sends nothing; at 100 or above the
		// command is sent.
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100) 
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "642"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
			return;
		}

		IsClick[15] = false;
		Label_btn[15].text = IsClick[17] ? NTextManager.Instance.GetText("PvP", "643") : NTextManager.Instance.GetText("PvP", "644");

		// Command index 1 is sent for the current battle room, and the panel closes right after,
		// so the caption change is only seen on reopening.
		GS_PVP_GM_COMMAND_REQ packet = new GS_PVP_GM_COMMAND_REQ();
		packet.i32RoomID = SimBattleStage.battleRoom.RoomID;
		packet.CommandIDX = 1;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GM_COMMAND_REQ, packet);
		Close();
	}
	private void OnclickOn_17()
	{
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100) 
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "642"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
			return;
		}

		// The flag is reset instead of toggled, so the caption reads Off after each send.
		IsClick[16] = false;
		Label_btn[16].text = (IsClick[16] ? "On" : "Off");

		GS_PVP_GM_COMMAND_REQ packet = new GS_PVP_GM_COMMAND_REQ();
		packet.i32RoomID = SimBattleStage.battleRoom.RoomID;
		// This is the same request as row 15, but with command index 2.
		packet.CommandIDX = 2;
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PVP_GM_COMMAND_REQ, packet );	
		Close();
	}
	private void OnclickOn_18()
	{
		IsClick[17] = !IsClick[17];
		DebugMSG.Instance.Set_Show();
		Label_btn[17].text = (IsClick[17] ? "On" : "Off");
	}

	private void OnclickOn_19()
	{
		IsClick[18] = !IsClick[18];
		// This looks up the local user's player in the current battle room by UID, so a battle
		// room has to be active when the button is clicked.
		SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID).ACTESTMH();
		Label_btn[18].text = (IsClick[18] ? "On" : "Off");
	}
		
	private void OnclickOn_20()
	{
		IsClick[19] = !IsClick[19];
		// Each click writes zero to the fog-of-war flag; the toggle changes only the caption and
		// does not restore an earlier value.
		FOWSystem.instance.FlagFOW = 0;
		Label_btn[19].text = (IsClick[19] ? "On" : "Off");
	}

	private void OnclickOn_21()
	{
		BattleRoomViewer.Instance.Dbg_BlackSheepWall();
		IsClick[20] = !IsClick[20];
		Label_btn[20].text = (IsClick[20] ? "Off" : "On");
	}

	private void OnclickSpeed()
	{
	}
	private void OnclickRice()
	{
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100) 
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "642"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
			return;
		}

		GS_PVP_GM_COMMAND_REQ packet = new GS_PVP_GM_COMMAND_REQ();
		packet.i32RoomID = SimBattleStage.battleRoom.RoomID;
		// Command index 3 uses the same MasterLevel gate and room as the other GM commands.
		packet.CommandIDX = 3;
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PVP_GM_COMMAND_REQ, packet );

		Close();
	}

	private void OnClickFPS()
	{
		// ViewFPSInit is set on every toggle, and the message appends the new bool, so it shows
		// the text followed by True or False.
		GlobalFunc.ViewFPS = !GlobalFunc.ViewFPS;
		GlobalFunc.ViewFPSInit = true;

		GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "645")+GlobalFunc.ViewFPS, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE );
		MemoryCheckDlg ui = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// The MemoryCheck form is opened when FPS view turns on and closed when it turns off.
		if( GlobalFunc.ViewFPS )
		{
			ui.Open();
		}
		else
		{
			ui.Close();
		}

		// The latency counter's enabled flag is inverted on every click, separately from ViewFPS.
		if( LatencyCounter.Instance.enabled)
		{
			LatencyCounter.Instance.enabled = false;
		}
		else
		{
			LatencyCounter.Instance.enabled = true;
		}
	}

	private void OnclickClose()
	{
		Close();
	}
}
