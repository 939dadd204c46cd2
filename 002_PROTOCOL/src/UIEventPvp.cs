/*
 * Event handlers for the PvP screens and the in-battle minimap, invoked by UI buttons and toggles.
 * The menu handlers show or hide buttons on the "Pvp_Make" panel and send quick-start,
 * create-room, leave-room and CPU-battle requests through SendPacket. The battle handlers issue
 * camp attack orders, confirm leaving a battle, and forward clicks to territory editing. The
 * minimap handlers share m_bMiniMapDrag and m_fMiniMapDragTime: a press starts a drag, Update
 * keeps moving the camera while it lasts, and release or pointer-out ends it.
 */
using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using Teldetec.Framework.Stage;

public class UIEventPvp : MonoBehaviour
{
	void Start () 
	{
	}
	
	/// <summary>
	/// Set by OnMousePressMiniMap and cleared by OnReleaseMiniMap and OnMouseOutMiniMap; while it
	/// is true, Update moves the camera to the pointer every frame.
	/// </summary>
	private bool m_bMiniMapDrag = false;
	/// <summary>
	/// Real time of the last minimap press, from Time.realtimeSinceStartup so time scaling does not
	/// affect it; OnReleaseMiniMap measures the hold length from it.
	/// </summary>
	private float m_fMiniMapDragTime;
	
	void Update () 
	{
		// Pointer-up and pointer-out may arrive on other frames, so camera following during a drag
		// is driven from here.
		if(m_bMiniMapDrag == true)	
		{
			SetCameraPos();
		}
	}
	
	public void OnClickQuickStart()
	{
		
		UIPanel kpanel = UITool.GetPanel("Pvp_Make");
		
		// OnClickSelectGroup hides all four buttons when it opens the panel; this handler shows
		// only the quick-start pair under the "02.QuickStart" child.
		Transform kselect_tr = NkUtil.GetChild(kpanel.gameObject.transform, "02.QuickStart");
		UIButtonEx kbtn_solo = UITool.GetControl<UIButtonEx>(kselect_tr.gameObject, "SoloJoinButton");
		UIButtonEx kbtn_team = UITool.GetControl<UIButtonEx>(kselect_tr.gameObject, "TeamJoinButton");		
		
		kbtn_solo.gameObject.SetActive(true);			
		kbtn_team.gameObject.SetActive(true);		
	}
	
	public void OnClickMakeRoom()
	{
		UIPanel kpanel = UITool.GetPanel("Pvp_Make");		
		// Same as OnClickQuickStart, but this shows the create-room pair under "03.MakeRoom".
		Transform kselect_tr = NkUtil.GetChild(kpanel.gameObject.transform, "03.MakeRoom");
		UIButtonEx kbtn_solo = UITool.GetControl<UIButtonEx>(kselect_tr.gameObject, "SoloMakeButton");
		UIButtonEx kbtn_team = UITool.GetControl<UIButtonEx>(kselect_tr.gameObject, "TeamMakeButton");		
		
		kbtn_solo.gameObject.SetActive(true);			
		kbtn_team.gameObject.SetActive(true);		
	}
	
	public void OnClickWatch()
	{
		UITool.ClosePanel("Pvp_Make");
		UITool.OpenPanel("Pvp_RoomList");
		
		// 리스트에서 보기
	}
	
	public void OnClickGameStart()
	{
		// Because && binds tighter than ||, this reads (users != 2 and type 0) or (users != 4 and
		// type 1). For example, type 1 with 3 users shows text 283 and returns, while type 1 with
		// 4 users goes on. A type other than 0 or 1 passes this check.
		if(NrTSingleton<CPvproom>.Instance.GetUserCnt()!=2 && NrTSingleton<CPvproom>.Instance.PlayerCountType == 0 ||
			NrTSingleton<CPvproom>.Instance.GetUserCnt()!=4 && NrTSingleton<CPvproom>.Instance.PlayerCountType == 1)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "283"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}
		
		// The user-count check runs first, so a non-chief in a room that is not full sees text 283
		// and never text 286.
		if(NrTSingleton<CPvproom>.Instance.ChiefUid!=NrTSingleton<CUser>.Instance.UID)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "286"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}
		
		GS_PVP_QUICKSTART_REQ req = new GS_PVP_QUICKSTART_REQ();
		// The request carries the room's PlayerCountType.
		req.byPlayerCountType	= NrTSingleton<CPvproom>.Instance.PlayerCountType;		
        SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_QUICKSTART_REQ, req );	 
	}
	
    //-------------------------------------------------------------------------------------	
	public void OnClickQuickStartSolo()
	{
		GS_PVP_QUICKSTART_REQ req = new GS_PVP_QUICKSTART_REQ();
		// 0 is the value that OnClickGameStart pairs with a two-user room.
		req.byPlayerCountType	= 0;		
        SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_QUICKSTART_REQ, req );	
	}
	public void OnClickQuickStartTeam()
	{
		GS_PVP_QUICKSTART_REQ req = new GS_PVP_QUICKSTART_REQ();
		// 1 is the value that OnClickGameStart pairs with a four-user room.
		req.byPlayerCountType	= 1;		
        SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_QUICKSTART_REQ, req );	
	}
	public void OnClickMakeRoomSolo()
	{
		GS_PVP_CREATEROOM_REQ req = new GS_PVP_CREATEROOM_REQ();
		req.i64ChiefUID		= NrTSingleton<CUser>.Instance.UID;
		// The chief joins as an observer when the local user is in observe mode, and as a normal
		// user otherwise.
		req.byUserType		= NrTSingleton<CUser>.Instance.IsObserveMode ? (byte)E_UserType.UT_OBSERVE : (byte)E_UserType.UT_NORMAL;
		req.byBattleType	= 1;		
		req.byPlayerCountType	= 0;		
		req.byRoomType		= 1;		
        SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CREATEROOM_REQ, req );	
	}
	
	public void OnClickMakeRoomTeam()
	{
		
	}
	//-------------------------------------------------------------------------------------
	private void OnClickCancelBattle()
	{
		// A RoomID of 0 means there is no room to leave, so no confirmation box is shown.
		if(SimBattleStage.battleRoom.RoomID==0)
			return;		
		
		// With one user left the box uses texts 19 and 40, otherwise texts 41 and 42. Both boxes
		// call DeleDropoutBattle when confirmed.
		if(SimBattleStage.battleRoom.GetUserCnt()==1)
		{
			NrTSingleton<MessageBox>.Instance.SetMessage(
        		MessageBox.Type.MESSAGEBOX_TYPE1,      
				DeleDropoutBattle, null,
				NTextManager.Instance.GetText("System", "19"),
				NTextManager.Instance.GetText("System", "40"));
		}
		else
		{
			NrTSingleton<MessageBox>.Instance.SetMessage(
        		MessageBox.Type.MESSAGEBOX_TYPE1,      
				DeleDropoutBattle, null,
				NTextManager.Instance.GetText("System", "41"),
				NTextManager.Instance.GetText("System", "42"));
		}		
	}
	
	private void DeleDropoutBattle(string userdata)
	{
		NDebug.Log("DeleDropoutBattle");
		if(SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.PVP_TEAM)
		{
		}
		else if(!SimBattleStage.battleRoom.IsFirstUnitDrop)
		{
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new PvPStage());		
		}
		else
		{
			SimBattleStage.forceQuit = true;
		}
	}
	
	public void OnCheck_MyTeam()
	{
		// A toggle also fires when it is unchecked. Only the toggle that becomes checked opens the
		// result dialog.
		if(UIToggle.current.value == false)
			return;
		
		PvpBattleResultDlg uiresult = UIFormManager.Instance.OpenUIForm<PvpBattleResultDlg>("Pvp_BattleResultPanel", TsLoadRequest.LoadType.None, "UI Root (2D)");
        uiresult.ShowUI(0);
		
		NDebug.Log("OnCheck_MyTeam()");
	}
	
	public void OnCheck_EnemyTeam()
	{
		if(UIToggle.current.value == false)
			return;
		
		PvpBattleResultDlg uiresult = UIFormManager.Instance.OpenUIForm<PvpBattleResultDlg>("Pvp_BattleResultPanel", TsLoadRequest.LoadType.None, "UI Root (2D)");
        // Same dialog as OnCheck_MyTeam; the argument 1 picks the other team's view, where
        // OnCheck_MyTeam passes 0.
        uiresult.ShowUI(1);
		
		NDebug.Log("OnCheck_EnemyTeam()");
	}	
		
	private void OnClickClose(GameObject sender)
	{
		// The panel is closed first, then the leave-room request is sent. No reply is awaited.
		UITool.ClosePanel(sender);
		
		GS_PVP_LEAVEROOM_REQ req = new GS_PVP_LEAVEROOM_REQ();
        SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_LEAVEROOM_REQ, req );
	}
	
	private void OnClickSelectGroup(GameObject sender)
	{		
		UITool.ClosePanel("Pvp_Enter");
		
		UIPanel kpanel = UITool.OpenPanel("Pvp_Make");
		// All four buttons are hidden when the panel opens. OnClickQuickStart and OnClickMakeRoom
		// later show only the pair the user asked for.
		UIButtonEx kquick_solo = UITool.GetControl<UIButtonEx>(kpanel.gameObject, "SoloJoinButton");
		UIButtonEx kquick_team = UITool.GetControl<UIButtonEx>(kpanel.gameObject, "TeamJoinButton");
		UIButtonEx kmake_solo = UITool.GetControl<UIButtonEx>(kpanel.gameObject, "SoloMakeButton");
		UIButtonEx kmake_team = UITool.GetControl<UIButtonEx>(kpanel.gameObject, "TeamMakeButton");
		
		kquick_solo.gameObject.SetActive(false);			
		kquick_team.gameObject.SetActive(false);			
		kmake_solo.gameObject.SetActive(false);			
		kmake_team.gameObject.SetActive(false);			
		
		UITool.ClosePanel("Menu");
	}
	
	public void OnClickClose()
	{
		// The button that fired the event is found through UIButton.current, because this overload
		// takes no parameters.
		GameObject sender = UIButton.current.gameObject;
		OnClickClose(sender);		
		
		// After the panel closes and leave-room is sent, a stage change back to the territory is
		// reserved, but only when the current scene is BATTLE.
		if(Scene.CurScene == Scene.Type.BATTLE)
		{
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());		
		}
	}
   	
	//-------------------------------------------------------------------------------------
	private void OnClick(GameObject sender)
	{
		NDebug.Log("OnClick");
		
		// When both territory extend/edit mode and quest territory edit mode are on, both handlers
		// get the same click.
		if( NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode == true ||
			NrTSingleton<CTerritoryEdit>.Instance.IsEditMode == true)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnClick(sender);	
		}
		
		if( NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode == true)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClick(sender);	
		}
		
		// Runs on every click, in or out of edit mode, so a pending build is cancelled and the
		// button-press flag is cleared.
		BattleRoomViewer.Instance.BuildFailed();
		BattleRoomViewer.Instance._IsBtnPress = false;
	}
	//-------------------------------------------------------------------------------------
	
	private void OnClickCampAttack(GameObject sender)
	{
		// The selected object must be a TBuildingObj, because the direct cast below throws
		// InvalidCastException for any other type.
		TBaseObj attcking = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		
		// A camp with no capacity gets no order. This early return also keeps the building
		// selected, since ReleaseCancelSelectBuilding is skipped.
		if(((TBuildingObj)attcking).Capacity <= 0)		
		{
			NDebug.Log("if (((TBuildingObj)unitObj).Capacity <= 0)");
			return;
		}
		
		if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.PVP_SOLO)
		{
		} 
		else if (SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.PVP_TEAM) 
		{
			if (SimBattleStage.battleRoom.IsSoloPlay) {
				GS_PVP_CAMP_ATTACK_ORDER_REQ req = new GS_PVP_CAMP_ATTACK_ORDER_REQ();
				req.i32RoomID = SimBattleStage.battleRoom.RoomID;
				// The request and the local sync message are scheduled for the same frame, two
				// frames ahead. For example, at curSimFrame 100 both carry frame 102, so the
				// server and the local simulator apply the order together.
				req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
				req.i32UnitID = attcking.ID;
				PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMP_ATTACK_ORDER_REQ, req );
				
				SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgCampAttackOrder( SimBattleStage.simulator.curSimFrame + 2, attcking.ID ) );
			} else {
				// In a team battle that is not solo play, the request carries no client frame and
				// nothing is queued locally.
				GS_PVP_CAMP_ATTACK_ORDER_REQ req = new GS_PVP_CAMP_ATTACK_ORDER_REQ();        
				req.i32RoomID = SimBattleStage.battleRoom.RoomID;
				req.i32UnitID = attcking.ID;
		        PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMP_ATTACK_ORDER_REQ, req );			
			}
		}
		
		// After an order is sent, the building selection is released.
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
	}
	
	private void OnClickCampRate(GameObject sender)
	{
	}
	//-------------------------------------------------------------------------------------
	public void OnClickNpcBattle()
	{
		// 리스트 보여줌.
		UIPanel kpanel = UITool.GetPanel("Pvp_Make");
		// The list child may be missing. When it is absent, nothing is shown.
		Transform kselect_tr = NkUtil.GetChild(kpanel.gameObject.transform, "PvPRoomList");
		if(null!=kselect_tr)
		{
			kselect_tr.gameObject.SetActive(true);
		}
	}
	
	public void OnClickCpuSelectBattle()
	{
		NDebug.Log("OnClickCpuSelectBattle UIButtonEx.current.name = " + UIButtonEx.current.name);
		
		UIPanel kpanel = UITool.GetPanel("Pvp_Make");
		// The list transform is looked up before "Pvp_Make" closes, so the list can be hidden
		// afterwards and stays hidden until OnClickNpcBattle shows it again.
		Transform kselect_tr = NkUtil.GetChild(kpanel.gameObject.transform, "PvPRoomList");
		
		GS_PVP_CPUBATTLE_REQ req = new GS_PVP_CPUBATTLE_REQ();
		// The button's name must be a decimal integer. It becomes the CPU battle type, and
		// int.Parse throws FormatException for any other name.
		req.i32Type	= int.Parse(UIButtonEx.current.name);		
		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUBATTLE_REQ, req );	
	
		UITool.ClosePanel("Pvp_Make");
		
		
		if(null!=kselect_tr)
		{
			kselect_tr.gameObject.SetActive(false);
		}
	}
	
	public void OnClickT4MBattle()
	{
		GS_PVP_CPUBATTLE_REQ req = new GS_PVP_CPUBATTLE_REQ();
		// Same request as OnClickCpuSelectBattle, but with a fixed type of 1.
		req.i32Type	= 1;		
		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUBATTLE_REQ, req );	
	
		UITool.ClosePanel("Pvp_Make");
	}
	
	public void OnClickT4MBattleNewFOW()
	{
		GS_PVP_CPUBATTLE_REQ req = new GS_PVP_CPUBATTLE_REQ();
		// Same as OnClickT4MBattle, but with type 2.
		req.i32Type	= 2;		
		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUBATTLE_REQ, req );	
	
		UITool.ClosePanel("Pvp_Make");
	}
	
	//-----------------------------------------------------------------------------------------
	public void OnTestMiniMap()
	{
		NDebug.Log ("OnTestMiniMap");
		if (UICamera.selectedObject==null){
			return;
		}
		// The minimap sprite is bound lazily from the first selected UI object. It is needed
		// before UIScreenToWorld3D can map positions.
		if (PvpMiniMap.Instance.UiMiniMap == null) {
			PvpMiniMap.Instance.UiMiniMap = UICamera.selectedObject.GetComponent<UISprite>();
		}
		
		Vector3 world_pos_3d = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
		// world_pos_ui and world_pos_3d are only logged here. The camera moves to the raw touch
		// screen position instead.
		Vector2 world_pos_ui = (Vector2) PvpMiniMap.Instance.World3DToUIScreen(world_pos_3d);
		
		Debug.Log(string.Format("OnReleaseMiniMap {0} {1} {2}", UICamera.currentTouch.pos, world_pos_3d, world_pos_ui));
		
		GlobalFunc.GetCamera().MoveCamera(UICamera.currentTouch.pos.x,UICamera.currentTouch.pos.y);
	}
	
	public static void SetCameraPos()
	{
		if (UICamera.selectedObject==null){
			return;
		}
		// Same lazy binding as in OnTestMiniMap, so whichever handler runs first binds the sprite.
		if (PvpMiniMap.Instance.UiMiniMap == null) {
			PvpMiniMap.Instance.UiMiniMap = UICamera.selectedObject.GetComponent<UISprite>();
		}
		
		Vector3 world_pos_3d = PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition);
		Vector2 world_pos_ui = (Vector2) PvpMiniMap.Instance.World3DToUIScreen(world_pos_3d);
		
		// The UI point maps to a world position, and only its x and z go to the camera; the height
		// is not used.
		float x = world_pos_3d.x; 
		float z = world_pos_3d.z;
		GlobalFunc.GetCamera().SetCameraPos(x, z);
	}
	
	
	public void OnReleaseMiniMap()
	{
		// While the camera is locked, the release is ignored and the drag flag stays set, so
		// Update keeps calling SetCameraPos.
		if( GlobalFunc.GetCamera().IsCameraLock() == true )
		{
			return;
		}
		
		float fdelta_time = Time.realtimeSinceStartup - m_fMiniMapDragTime;
		// A press held for 0.1 s or less counts as a tap and sends a ping at the mapped world
		// position, if pings are ready. For example, a press at 10.00 s released at 10.05 s pings,
		// while a release at 10.30 s moves the camera instead.
		if (SmartPingManager.Instance.GetPingState() == SmartPingManager.ePingState.PS_READY && fdelta_time <= 0.1f)
		{
			SmartPingManager.Instance.SendPingPacket(PvpMiniMap.Instance.UIScreenToWorld3D(UICamera.lastWorldPosition));
		}
		else
		{
			SetCameraPos();
		}
		// The drag ends on either path, so Update stops following the pointer.
		GlobalFunc.GetCamera().isMoveMinimap = false;
		m_bMiniMapDrag = false;
	}
	
    public void OnMousePressMiniMap()
	{
		if( GlobalFunc.GetCamera().IsCameraLock() == true )
		{
			return;
		}
		// The camera moves at once on press. Update then keeps it on the pointer until release or
		// pointer-out.
		SetCameraPos();
		m_bMiniMapDrag = true;
		m_fMiniMapDragTime = Time.realtimeSinceStartup;
	}
	
	public void OnMouseOverMiniMap()
	{
		if( GlobalFunc.GetCamera().DisableClientControl == true)
			return;
		
		// Entering the minimap cancels any temporary building placement, unless client control is
		// disabled.
		BattleRoomViewer.Instance.SelectTempBuildCancel();		
	}
	
	public void OnMouseOutMiniMap()
	{
		if( GlobalFunc.GetCamera().DisableClientControl == true)
			return;
	
		// Leaving the minimap ends the drag without a final camera move or a ping.
		GlobalFunc.GetCamera().isMoveMinimap = false;
		m_bMiniMapDrag = false;
	}

	public void OnPress_SelectBattle(GameObject sender)
	{
		PVP_MainUIDlg kui = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if(null==kui)
		{
			return;
		}
		// Nothing happens when PVP_MainUI6 is not loaded, or when button check 1 is already set.
		if(NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(1)==true)
		{
			return;
		}
		
		string strFilepath = string.Format("Prefabs/Effects/eff_ui_pvpmain_button");
		 
		// The effect is spawned at the sender's direct child "PVPMainUI_FrameBg", which must
		// exist, because its position is read without a null check.
		Transform framebgTr = NkUtil.GetChildNoRecursive(sender.transform, "PVPMainUI_FrameBg");
		Vector3 effectposition = framebgTr.position;
		
		GameObject instantRoot = InstantObjectManager.GetRoot();
		GameObject effectObj = InstantObjectManager.Make(strFilepath, effectposition, 0.3f, instantRoot);
	}
}
