/*
 * Drives the general-related parts of the PvP attack dialog: the side list of generals with HP
 * bars, skill cooldown fills and highlight frames, the remake cooldown in the building grid, UI
 * effects, and drag-to-target commands. UpdateGeneralSideUI builds the side list and registers its
 * controls in dictionaries keyed by general index. UpdateHp, UpdateSkillCooltime, MakeSideUIEffect
 * and the highlight methods later look those controls up, and each touches only keys already
 * registered. A click on a side entry sets selectgeneral and isGeneralDrag. Each of the three
 * Update*Drag methods runs only while its own flag is set; it draws a line from startPos to the
 * terrain point under the pointer and, on release, sends a targeting command when the drag covered
 * at least 2 units. Fields such as selObj, cam, m_sbTempString, line_renderer, trans_head and
 * go_trailer are shared by these methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Simulator;
using PROTOCOL;
using ValtaNix;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using BaseTable;

public partial class AttackMainPvPDlg : UIForm
{
	// Panel UI

	public void UpdateGeneralSideUI()
	{
		AttackMainPvPDlg.TopRightCtrl rightCtrl = _topRightCtrl;
		Transform girdTrans = rightCtrl.Gird_GeneralControl.transform;

		// With no player nothing is rebuilt and isGeneralChange keeps its previous value.
		if ( null == player || null == girdTrans )
		{
			return;
		}

		isGeneralChange = true;

		int childCount = girdTrans.childCount;
		// Child i stands for general index i - 1, so child 1 shows general 0 and child 2 shows
		// general 1. That same i - 1 is the key under which the child's cooldown fill, HP bar and
		// highlight sprite are stored. Every child is first activated, then hidden again if it has
		// no button data, no general at that index, or a deceived general.
		for ( int i = 0; i < childCount; i++ )
		{
			Transform child = girdTrans.GetChild( i );

			child.gameObject.SetActive( true );
			UIButtonEx button = child.GetComponent< UIButtonEx >();

			if( null == button.data )
			{
				child.gameObject.SetActive( false );
				continue;
			}

			Simulator.BattleUnit unit = player.GetGeneralbyIndex( i - 1 );

			if(null == unit)
			{
				child.gameObject.SetActive( false );
				continue;
			}

			if (true == unit.bedeceived)
			{
				child.gameObject.SetActive( false );
				continue;
			}

			// The button's data is replaced by the general's kind. The kind is used here for the
			// HP and table lookups, and OnClickSelectGeneral reads it back to find the general.
			button.data = unit.Kind;

			int kind = (int)button.data;

			UIFilledSprite skill_cooltime = null;
			BindControl< UIFilledSprite >( child, ref skill_cooltime, "FilledSprite (GaugeBlackBack)" );
			// Each rebuild shows the skill cooldown cover empty (fillAmount 0);
			// UpdateSkillCooltime fills it later.
			skill_cooltime.gameObject.SetActive( true );
			skill_cooltime.fillAmount = 0f;

			// A dictionary keeps the first control registered for a key, and later rebuilds do not
			// replace it. A key therefore points at the control from the first rebuild that
			// reached that child.
			if ( false == GeneralSkillCoolTimeList.ContainsKey( i - 1 ) )
			{
				GeneralSkillCoolTimeList.Add( i - 1, skill_cooltime );
			}

			// Options are cleared and OnClickSelectGeneral is bound, so a click on the entry
			// starts a single-general drag.
			button.option = UIButton.ButtonOptions.None;
			BindEvent( button, OnClickSelectGeneral );

			UIProgressBar hpbar = null;
			BindControl< UIProgressBar >( child, ref hpbar, "Foreground_HP" );

			if ( false == GeneralHPBarList.ContainsKey( i - 1 ) )
			{
				GeneralHPBarList.Add( i - 1, hpbar );
			}

			{
				// The HP bar is set at once from the simulator. For example, HP 300 of MaxHP 1200
				// gives 0.25, which goes through UpdateHp; that writes the side bar just
				// registered and any multi-select bar for the same unit ID.
				Simulator.BattleUnit unitdata = player.GetGeneral( kind );

				if ( null != unitdata )
				{
					float value = (float)unitdata.HP / (float)unitdata.MaxHP;
					UpdateHp( unitdata.ID, value );
				}
			}

			UIToggle toggle = child.gameObject.GetComponent< UIToggle >();
			toggle.option = UIToggle.ToggleOptions.Transitivity;
			// optionCanBeNone is true only while value is forced to false, so the entry can be
			// cleared to unchecked; then it is set back to false.
			toggle.optionCanBeNone = true;
			toggle.value = false;
			toggle.optionCanBeNone = false;

			UISlicedSprite slice_sprite = null;
			BindControl< UISlicedSprite >( child, ref slice_sprite, "SlicedSprite (NormalButton_WhiteLineBold)" );

			// The highlight frame is hidden only when it is first registered. Later rebuilds leave
			// its current visibility, which General_Side_SlicedSprite_Control and ShowGeneralUI
			// manage.
			if ( false == General_SlicedSprite_list.ContainsKey( i - 1 ) )
			{
				General_SlicedSprite_list.Add( i - 1, slice_sprite );
				slice_sprite.gameObject.SetActive(false);
			}

			// The returned Code names the portrait sprite: Code X gives Pot_X_attackMain, the same
			// pattern ShowGeneralUI uses for the face sprites.
			BaseTable.NrUnitInfo unitInfo = NrTSingleton< BaseTable.TableUnitInfo >.Instance.Get( kind, 1,SimBattleStage.battleRoom.Type);

			UISprite sprite_pot = null;
			BindControl< UISprite >( child, ref sprite_pot, "Pot_General" );

			// m_sbTempString is a builder shared across methods, so its Length is reset before
			// each use to keep earlier text out of the name.
			m_sbTempString.Length = 0;
			sprite_pot.spriteName = m_sbTempString.AppendFormat( "Pot_{0}_attackMain", unitInfo.Code ).ToString();


			// The UntilNextLife child is hidden on every rebuild.
			Transform until_nextLife = NkUtil.GetChildNoRecursive( child, "UntilNextLife" );
			until_nextLife.gameObject.SetActive( false );

		}

		// After children are shown or hidden, the grid is repositioned to close the gaps. The
		// scroll view is then re-enabled and reset to its start, and the panel is refreshed so the
		// changes draw.
		rightCtrl.Gird_GeneralControl.Reposition();
		rightCtrl.scrollView_General.enabled = true;
		rightCtrl.scrollView_General.ResetPosition();
		UIObject.GetComponent< UIPanel >().Refresh();
	}

	/// <summary>
	/// Shows or hides the highlight frame of one general. The player turns the kind into a general
	/// index, the same key UpdateGeneralSideUI used; an index with no registered sprite does
	/// nothing.
	/// </summary>
	public void General_Side_SlicedSprite_Control( int _kind, bool active )
	{
		if( null == player )
			return;

		int index = player.GetGeneralIndexbyKind(_kind);

		if ( General_SlicedSprite_list.ContainsKey( index ) )
		{
			General_SlicedSprite_list[ index ].gameObject.SetActive( active );
		}
	}

	/// <summary>
	/// Sets every registered highlight frame at once. ShowGeneralUI calls this with false before
	/// lighting a single entry.
	/// </summary>
	public void All_General_Side_SlicedSprite_Control( bool active )
	{
		foreach( KeyValuePair<int,UISlicedSprite> pair in General_SlicedSprite_list )
		{
			UISlicedSprite slice_sprite = pair.Value;

			slice_sprite.gameObject.SetActive( active );
		}
	}

	/// <summary>
	/// Refreshes the remake entry for one kind in the BUILDING grid. This happens only when that
	/// grid exists and is active in the hierarchy, and the kind has an entry in
	/// m_dicGeneral_Proceed_Info. Both branches set the cooldown cover to full (1); only the
	/// proceed branch also writes the remake price.
	/// </summary>
	public void ReFresh_GeneralMakeUI( int _kind, bool a_bIsProceed )
	{
		if ( !this._bottomLeftCtrl.GirdList.ContainsKey( eGridType.BUILDING ) )
		{
			return;
		}

		Transform girdTrans = this._bottomLeftCtrl.GirdList[ eGridType.BUILDING ].transform;

		if ( false == girdTrans.gameObject.activeInHierarchy )
		{
			return;
		}

		if ( m_dicGeneral_Proceed_Info.ContainsKey( _kind ) )
		{
			UIFilledSprite Remake_cooltime = null;
			BindControl< UIFilledSprite >( m_dicGeneral_Proceed_Info[ _kind ], ref Remake_cooltime, "FilledSprite (GaugeBlackBack)");

			UILabel label_price = null;
			BindControl( m_dicGeneral_Proceed_Info[ _kind ], ref label_price, "Label_price" );

			if ( a_bIsProceed )
			{
				m_sbTempString.Length = 0;

				Remake_cooltime.fillAmount = 1f;
				BaseTable.NrPvPMakeUnitInfo prev_unitInfo = NrTSingleton< BaseTable.TablePvPMakeUnitInfo >.Instance.Get( _kind, SimBattleStage.battleRoom.Type );
				// N0 adds group separators and no decimals, so a remake_cost of 12000 shows as
				// "12,000" under a culture that groups with commas.
				label_price.text = m_sbTempString.AppendFormat("{0:N0}", prev_unitInfo.remake_cost ).ToString();
			}
			else
			{
				Remake_cooltime.fillAmount = 1f;
			}
		}
	}

	/// <summary>
	/// The remake cooldown is keyed by kind, not by general index. The fill is cooltime divided by
	/// the table's RemainTime, so 3 of 10 gives 0.3.
	/// </summary>
	public void UpdateGeneralRemakeCooltime( int _kind, float cooltime )
	{
		if( false == _bottomLeftCtrl.GirdList.ContainsKey( eGridType.BUILDING ) )
			return;

		if(null == _bottomLeftCtrl.GirdList[ eGridType.BUILDING ])
            return;

		Transform girdTrans = _bottomLeftCtrl.GirdList[ eGridType.BUILDING ].transform;

		if ( false == girdTrans.gameObject.activeInHierarchy )
		{
			return;
		}

		BaseTable.NrPvPMakeUnitInfo unitInfo = NrTSingleton< BaseTable.TablePvPMakeUnitInfo >.Instance.Get( _kind, SimBattleStage.battleRoom.Type );
		if ( GeneralRemakeCoolTimeList.ContainsKey( _kind ) )
		{
			GeneralRemakeCoolTimeList[ _kind ].fillAmount = cooltime / unitInfo.RemainTime;
		}
	}
	
	/// <summary>
	/// Unlike the remake cooldown, cooltime is written as the fill directly, so callers pass a
	/// fraction from 0 to 1. The unit ID maps to two keys: its slot in the multi-select skill list
	/// and its general index in the side list. Each list is updated only if it holds that key.
	/// </summary>
	public void UpdateSkillCooltime ( short _unit_id, float cooltime )
	{
		if ( null == player )
			return;

		int allselect_idx = GetSelectUnitIndexbyID( _unit_id );

		int general_index = player.GetGeneralIndexbyID( _unit_id );

		if ( allselect_skillcooltime_list.ContainsKey( allselect_idx ) )
		{
			allselect_skillcooltime_list[ allselect_idx ].fillAmount = cooltime;
		}

		if ( GeneralSkillCoolTimeList.ContainsKey( general_index ) )
		{
			GeneralSkillCoolTimeList[ general_index ].fillAmount = cooltime;
		}
	}

	/// <summary>
	/// Spawns a UI effect under the highlight frame of the general with this unit ID, at the
	/// frame's local origin. The effect's local scale is multiplied by scale, so 2 doubles it.
	/// Nothing happens without a player or a registered frame for that index, and a missing prefab
	/// is logged.
	/// </summary>
	public void MakeSideUIEffect( string pref, float lifeTime, float endTime, float scale, int kind, short unit_id )
	{
		if ( null == player )
		{
			return;
		}

		int idx = player.GetGeneralIndexbyID( unit_id );

		if ( null != General_SlicedSprite_list )
		{
			if ( true == General_SlicedSprite_list.ContainsKey( idx ) )
			{
				GameObject parent = General_SlicedSprite_list[idx].gameObject;

				if ( null != parent )
				{
					GameObject obj = InstantObjectManager.MakeForce( pref, Vector3.zero, lifeTime, endTime, parent );

					if ( null == obj )
					{
						Debug.LogError( string.Format( "MakeSideUIEffect {0} 이펙트가 없습니다.", pref ) );
						return;
					}

					obj.transform.localPosition = Vector3.zero;
					obj.transform.localScale *= scale;
				}
			}
		}
	}

	/// <summary>
	/// Where the effect goes depends on the camera's selection list. When the list is empty, it
	/// goes on the single-selection skill button, and only if selObj is this unit. When the list
	/// holds more than one object, it goes on this unit's child in the multi-select skill grid. A
	/// count of exactly one places nothing.
	/// </summary>
	public void MakeMagicUIEffect( string pref, float lifeTime, float endTime, float scale, short unit_id )
	{
		if ( null == _bottomLeftCtrl )
		{
			return;
		}

		// cam is a shared field and is refreshed here before the selection count is read.
		cam = GlobalFunc.GetCamera ();

		if ( null == cam )
		{
			return;
		}

		int cnt_select = cam.GetCount_SelectGameObjList();
		if ( cnt_select == 0 )
		{
			if ( null == selObj || selObj.ID != unit_id )
			{
				return;
			}

			GameObject go = _bottomLeftCtrl.Gameobj_GeneralSkill;

			if ( null == go )
			{
				return;
			}

			go = NkUtil.GetChild( go, "Btn_Skill" );

			GameObject obj = InstantObjectManager.MakeForce( pref, Vector3.zero, lifeTime, endTime, go );

			if ( null == obj )
			{
				Debug.LogError( string.Format( "MakeMagicUIEffect {0} 이펙트가 없습니다.", pref ) );
				return;
			}

			// Both placements raise the effect 12 units above the button's local origin.
			obj.transform.localPosition = new Vector3( 0f, 12f, 0f );
		}
		else if ( cnt_select > 1 )
		{
			int idx = GetSelectUnitIndexbyID( unit_id );

			UIGrid grid = _bottomLeftCtrl.Gird_GeneralAll_Skill;

			// The selection index is checked against the grid's child count, so a unit missing
			// from the selection (negative index) or beyond the shown children is skipped.
			if (idx < 0 || idx >= grid.transform.childCount)
			{
				return;
			}

			Transform g = grid.transform.GetChild( idx );

			if ( null != g )
			{
				GameObject obj = InstantObjectManager.MakeForce( pref, Vector3.zero, lifeTime, endTime, g.gameObject );

				if ( null == obj )
				{
					Debug.LogError( string.Format( "MakeMagicUIEffect {0} 이펙트가 없습니다.", pref ) );
					return;
				}

				obj.transform.localPosition = new Vector3( 0f, 12f, 0f );
			}
		}
	}

	/// <summary>
	/// Writes an HP fraction from 0 to 1 to the same two places as UpdateSkillCooltime: the
	/// multi-select HP bar and the side-list bar, each only when registered.
	/// </summary>
	public void UpdateHp( short unit_id, float value )
	{
		if ( null == player )
			return;

		int allselect_idx = GetSelectUnitIndexbyID( unit_id );

		int general_index = player.GetGeneralIndexbyID( unit_id );

		if ( generalallselect_hpbar_list.ContainsKey( allselect_idx ) )
		{
			generalallselect_hpbar_list[ allselect_idx ].value = value;
		}

		if ( GeneralHPBarList.ContainsKey( general_index ) )
		{
			GeneralHPBarList[ general_index ].value = value;
		}
	}

	/// <summary>
	/// Only the bar of the unit shown in the single-selection panel changes; updates for any other
	/// ID are ignored.
	/// </summary>
	public void Update_CurrentSelectObjHp( int _kind, short _id, float value )
    {
		if( null == selObj )
			return;

		if ( selObj.ID != _id )
		    return;

		AttackMainPvPDlg.BottomLeftCtrl _ctrl = _bottomLeftCtrl;

        Transform informationbox_trans = _ctrl.Gameobj_ButtonBasicInfo.transform;

        UIProgressBar current_hpbar = _ctrl.Progress_HPbar;
        current_hpbar.value = value;
    }

	// EventCallBack
	void OnClickSelectGeneral()
	{
		// Clicks are ignored while the camera disables client control.
		cam = GlobalFunc.GetCamera ();
		
		if ( true == cam.DisableClientControl )
		{
			return;
		}
		
		GameObject go = UIButtonEx.current.gameObject;
		var button = go.GetComponent< UIButtonEx > ();
		int kind = (int)button.data;
		
		// In PVP_QUEST rooms, a kind on the quest manager's select-limit list cannot be picked.
		if ( SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_QUEST )
		{
			List< int > limitList = NrTSingleton< QuestManager >.Instance.GetSelectLimitList();
			
			for ( int i = 0; i < limitList.Count; i++ )
			{
				if ( kind == limitList[ i ] )
				{
					return;
				}
			}
		}

		selectgeneral = player.GetGeneral( kind );
		
		if ( null == selectgeneral )
		{
			return;
		}
		
		// Only one drag mode is active at a time. Setting this flag starts the single-general drag
		// and clears the other two, so UpdateGeneralDrag takes over until the pointer is released.
		isGeneralDrag = true;
		isAllGeneralDrag = false;
		isMechanicDrag = false;
		
		MakeLineRenderer();
	}

	// Drag
	public void SetDragPanelEvent( bool isEnable )
	{
		// Turns drag scrolling on or off for each child of the DEFAULT grid. The grid must be
		// registered in GirdList because this lookup is not guarded; children without
		// UIDragScrollView are skipped.
		AttackMainPvPDlg.BottomLeftCtrl _ctrl = _bottomLeftCtrl;
		int childCnt = _ctrl.GirdList[ eGridType.DEFAULT ].transform.childCount;
		for ( int i = 0; i < childCnt; ++i )
		{
			var child = _ctrl.GirdList[ eGridType.DEFAULT ].transform.GetChild( i );

			if ( null == child )
				continue;

			UIDragScrollView drag = child.GetComponent< UIDragScrollView >();

			if ( null == drag )
				continue;

			drag.enabled = isEnable;
		}
	}

	/// <summary>
	/// Runs each frame but acts only while isMechanicDrag is set. The pointer is projected onto the
	/// terrain and measured from startPos. A distance of 2 or more counts as a real drag and moves
	/// the line and arrow head, while 1.5 draws nothing and a release at that distance sends no
	/// command. The drag ends on the first frame with neither mouse button 0 held nor any touch.
	/// </summary>
	void UpdateMechanicDrag()
	{
		if( !isMechanicDrag )
			return;

		// Any pending building selection is released on every frame of the drag.
		NrTSingleton< TSelectBuildingManager >.Instance.ReleaseCancelSelectBuilding();

		Vector3 inputPos = cam.GetInputPoint();
		Vector3 pos2;
		MainCameraController.PickTerrain( inputPos, out pos2 );

		Vector3 from = startPos;
		Vector3 to = pos2;
		
		bool bSend = false;
		float dist = 0f;
		dist = Vector3.Distance( from, to );

		if ( Input.GetMouseButton( 0 ) || 0 < Input.touchCount )
		{
			bSend = true;
		}

		if ( dist >= 2f )
		{
			isMechanicDraging = true;
		}
		else
		{
			isMechanicDraging = false;
		}
		
		if ( isMechanicDraging )
		{
			line_renderer.SetPosition( 0, from );
			line_renderer.SetPosition( 1, to );

			trans_head.position = to;
			trans_head.LookAt( pos2 );
		}

		// On release the line, the camera pass UI and the trailer are turned off and the trailer
		// is destroyed, even when the drag was too short to send anything.
		if ( !bSend )
		{
			isMechanicDrag = false;

			line_renderer.gameObject.SetActive( false );
			MainCameraController.Show_CameraPASSUI( false );
			go_trailer.SetActive( false );
			GameObject.Destroy( go_trailer );

			if ( false == isMechanicDraging )
				return;

			// -10000 means no target, so the command becomes a move to the point. A release over
			// the minimap keeps that value and replaces x and z with the minimap's world point,
			// leaving y from the terrain pick.
			int targetID = -10000;
			
			if ( UICamera.hoveredObject == PvpMiniMap.Instance.UiMiniMap.gameObject )
			{
				Vector3 pos =  PvpMiniMap.Instance.UIScreenToWorld3D( UICamera.lastWorldPosition );
				to.x = pos.x;
				to.z = pos.z;
				
				PvpMiniMap.Instance.ShowMinimapEffect( to, "eff_ui_PvpMinimap_alarm01", 1f );
			}
			else
			{
				var enemyMechanicObj = GlobalFunc.GetCamera().CheckPickObject();

				if ( null != enemyMechanicObj )
				{
					// An object under the pointer becomes the target only when the priority table
					// gives selObj's kind a positive priority against it. selObj must also have no
					// fog renderer, be visible, or stand on explored ground.
					int targetPriority = NrTSingleton< BaseTable.TableBattlePriority >.Instance.GetPriority(selObj.kind, enemyMechanicObj.kind, SimBattleStage.battleRoom.Type);

					if( targetPriority > 0 )
					{
						if( null == selObj.fowRenderer || ( null != selObj.fowRenderer && selObj.fowRenderer.isVisible) || FOWSystem.instance.IsExplored( selObj.CenterPos ) )
						{
							targetID = enemyMechanicObj.ID;
						}
					}
				}

				// The marker is green when a target ID was set (any value above -1) and red for a
				// plain move.
				if ( -1 < targetID )
				{
					InstantObjectManager.Make( "Prefabs/Effects/eff_grid_target", to, 0.6f, null );
				}
				else
				{
					InstantObjectManager.Make( "Prefabs/Effects/eff_grid_target_red", to, 0.6f, null );
				}
			}

			GlobalFunc.SendTargetingUnit( to, targetID );

		}
	}

	/// <summary>
	/// Same release flow as UpdateMechanicDrag, but for all generals at once. On the first active
	/// frame AllGeneralSelect runs, and isAllGeneralSelect blocks repeats until the release resets
	/// it. Besides the priority and visibility checks, a picked object is targeted only when selObj
	/// exists and is not teamAlly.
	/// </summary>
	void UpdateAllGeneralDrag()
	{
		if( false == isAllGeneralDrag )
			return;

		NrTSingleton< TSelectBuildingManager >.Instance.ReleaseCancelSelectBuilding();
		
		Vector3 inputPos = cam.GetInputPoint();
		Vector3 pos2;
		MainCameraController.PickTerrain( inputPos, out pos2 );

		Vector3 from = startPos;
		Vector3 to = pos2;
		
		bool bDir = false;
		bool bSend = false;
		float dist = 0f;
		dist = Vector3.Distance( from, to );
		
		if ( Input.GetMouseButton( 0 ) || 0 < Input.touchCount ) 
		{
			bSend = true;
		}

		if( dist >= 2f )
		{
			bDir = true;
		}
		
		if( true == bDir )
		{
			line_renderer.SetPosition(0, from );
			line_renderer.SetPosition(1, to );
			
			trans_head.position = to;
			trans_head.LookAt( pos2 );
		}

		if( false == isAllGeneralSelect )
		{
			AllGeneralSelect();
			isAllGeneralSelect = true;
		}

		if( false == bSend )
		{
			isAllGeneralDrag = false;

			line_renderer.gameObject.SetActive( false );
			MainCameraController.Show_CameraPASSUI( false );
			go_trailer.SetActive( false );

			isAllGeneralSelect = false;
			GameObject.Destroy( go_trailer );
			
			if( true == bDir )
			{
				int targetID = -10000;

				if ( UICamera.hoveredObject == PvpMiniMap.Instance.UiMiniMap.gameObject )
				{
					Vector3 pos =  PvpMiniMap.Instance.UIScreenToWorld3D( UICamera.lastWorldPosition );
					to.x = pos.x;
					to.z = pos.z;

					PvpMiniMap.Instance.ShowMinimapEffect( to, "eff_ui_PvpMinimap_alarm01", 1f );
				}
				else
				{
					var enemyMechanicObj = GlobalFunc.GetCamera().CheckPickObject();
				
					if ( null != enemyMechanicObj && null != selObj)
					{
						int targetPriority = NrTSingleton< BaseTable.TableBattlePriority >.Instance.GetPriority(selObj.kind, enemyMechanicObj.kind, SimBattleStage.battleRoom.Type);

						if( targetPriority > 0 && false == selObj.teamAlly )
						{
							if( null == selObj.fowRenderer || ( null != selObj.fowRenderer && selObj.fowRenderer.isVisible) || FOWSystem.instance.IsExplored( selObj.CenterPos ) )
							{
								targetID = enemyMechanicObj.ID;
							}
						}
					}

					if ( -1 < targetID )
					{
						InstantObjectManager.Make( "Prefabs/Effects/eff_grid_target", to, 0.6f, null );
					}
					else
					{
						InstantObjectManager.Make( "Prefabs/Effects/eff_grid_target_red", to, 0.6f, null );
					}
				}
				

				GlobalFunc.SendTargetingUnit( to, targetID );
			}
		}
	}

	/// <summary>
	/// Single-general drag, started by OnClickSelectGeneral. While isGeneralSelect is false, it
	/// first makes selectgeneral's view object the camera selection and clears the others. If that
	/// object was already pre-selected and no list selection exists, nothing is reselected. In that
	/// case a release without a 2-unit drag counts as a tap: it centres the camera on the general,
	/// unless the camera is locked, and ends the drag.
	/// </summary>
	void UpdateGeneralDrag()
	{
		if( false == isGeneralDrag )
			return;

		NrTSingleton< TSelectBuildingManager >.Instance.ReleaseCancelSelectBuilding();

		Vector3 inputPos = cam.GetInputPoint();
		Vector3 pos2;
		MainCameraController.PickTerrain( inputPos, out pos2 );

		Vector3 from = startPos;
		Vector3 to = pos2;

		bool bDir = false;
		bool bSend = false;
		float dist = 0f;
		dist = Vector3.Distance( from, to );

		if ( Input.GetMouseButton( 0 ) || 0 < Input.touchCount ) 
		{
			bSend = true;
		}

		if( dist >= 2f)
		{
			bDir = true;
		}

		if( bDir )
		{
			line_renderer.SetPosition(0, from );
			line_renderer.SetPosition(1, to );
			
			trans_head.position = to;
			trans_head.LookAt( pos2 );
		}

		if( false == isGeneralSelect )
		{
			BattleUnitViewer unit = BattleRoomViewer.Instance.GetUnit( selectgeneral.ID );

			// If the viewer has no unit for this general, the frame ends here with the drag flag
			// still set, so the next frame tries again.
			if ( null == unit )
				return;

			GameObject pick_go = unit.get_obj().baseGO;

			cam.SelectGameObject = pick_go;

			if (cam.Pre_SelectGameObject != cam.SelectGameObject || cam.GetCount_SelectGameObjList() > 0)
			{
				cam.DeSelect_PreSelObj();
				
				cam.Pre_SelectGameObject = cam.SelectGameObject;
				
				if (cam.SelectGameObject != null)
				{
					cam.DeSelect_AllObj();
					
					cam.Select_SelObj( cam.SelectGameObject, true );
					isGeneralSelect = true;
				}
			}

			else if( bDir == false && bSend == false  )
			{
				isGeneralDrag = false;

				if (cam.IsCameraLock() == false)
				{
					cam.SetCameraPos(selectgeneral.Pos.x, selectgeneral.Pos.z);
				}

				if( null != go_trailer )
				{
					GameObject.Destroy( go_trailer );
				}
				return;
			}
		}

		// A release after a drag of at least 2 units builds a targeting request. A release over
		// the minimap only plays a voice line; a release on the field also shows the target marker
		// and the unit's move standby effect.
		if( bSend == false )
		{
			isGeneralDrag = false;

			line_renderer.gameObject.SetActive( false );
			go_trailer.SetActive( false );
			isGeneralSelect = false;
			MainCameraController.Show_CameraPASSUI( false );
			GameObject.Destroy( go_trailer );
			if( bDir )
			{
				int targetID = -10000;

				BattleUnitViewer unitviewer = BattleRoomViewer.Instance.GetUnit( selectgeneral.ID );
				
				if ( UICamera.hoveredObject == PvpMiniMap.Instance.UiMiniMap.gameObject )
				{
					Vector3 pos =  PvpMiniMap.Instance.UIScreenToWorld3D( UICamera.lastWorldPosition );
					to.x = pos.x;
					to.z = pos.z;
					
					PvpMiniMap.Instance.ShowMinimapEffect( to, "eff_ui_PvpMinimap_alarm01", 1f );

					//--음성
					if ( null != unitviewer )
					{
						if ( null != unitviewer.get_obj() )
						{
							if( GameDef.IsGeneral( unitviewer.GetKind() ) && unitviewer.get_obj().clientObj )
							{
								// Range with int arguments excludes the upper bound, so the line
								// number is 1 to 5, and D2 pads it to two digits. Code "Abc" with
								// 3 gives "Char/abc_pvp_command_03".
								int random_num = UnityEngine.Random.Range(1, 6);

								BaseTable.NrUnitInfo BattleUnitInfo = NrTSingleton< BaseTable.TableUnitInfo >.Instance.Get( unitviewer.GetKind(), SimBattleStage.battleRoom.Type );
	
								if( null != BattleUnitInfo )
								{
									m_sbTempString.Length = 0;

									string nation_sound = m_sbTempString.AppendFormat( "Char/{0}_pvp_command_{1:D2}", BattleUnitInfo.Code.ToLower(), random_num ).ToString();
									unitviewer.PlayAudio( true, nation_sound, false, 2 );
								}
							}
							else if( GameDef.IsWorker( unitviewer.GetKind() ) && unitviewer.get_obj().clientObj )
							{
								int random_num = UnityEngine.Random.Range(1, 6);

								BaseTable.NrUnitInfo BattleUnitInfo = NrTSingleton< BaseTable.TableUnitInfo >.Instance.Get( unitviewer.GetKind(), SimBattleStage.battleRoom.Type );
								if( null != BattleUnitInfo )
								{
									m_sbTempString.Length = 0;

									// Workers share one set of lines, for example
									// "Char/worker_pvp_command_04".
									string worker_sound = m_sbTempString.AppendFormat( "Char/worker_pvp_command_{0:D2}", random_num).ToString();
									unitviewer.PlayAudio( true, worker_sound, false, 2 );
								}
							}
						}
					}
				}
				else
				{
					var enemyMechanicObj = GlobalFunc.GetCamera().CheckPickObject();
				
					if ( null != enemyMechanicObj )
					{
						int targetPriority = NrTSingleton< BaseTable.TableBattlePriority >.Instance.GetPriority(selObj.kind, enemyMechanicObj.kind, SimBattleStage.battleRoom.Type);

						if( targetPriority > 0  && false == selObj.teamAlly)
						{
							if( null == selObj.fowRenderer || ( null != selObj.fowRenderer && selObj.fowRenderer.isVisible) || FOWSystem.instance.IsExplored( selObj.CenterPos ) )
							{
								targetID = enemyMechanicObj.ID;
							}
						}
					}

					if ( -1 < targetID )
					{
						InstantObjectManager.Make( "Prefabs/Effects/eff_grid_target", to, 0.6f, null );
					}
					else
					{
						InstantObjectManager.Make( "Prefabs/Effects/eff_grid_target_red", to, 0.6f, null );
					}

					//--음성
					if ( null != unitviewer )
					{
						if ( null != unitviewer.get_obj() && unitviewer.get_obj().clientObj )
						{
							if( unitviewer.get_obj() is TUnitObj )
							{
								((TUnitObj)unitviewer.get_obj()).MoveStandbyEffect(1,to);
							}

							if( GameDef.IsGeneral( unitviewer.GetKind() ) && unitviewer.get_obj().clientObj )
							{
								int random_num = UnityEngine.Random.Range(1, 6);

								BaseTable.NrUnitInfo BattleUnitInfo = NrTSingleton< BaseTable.TableUnitInfo >.Instance.Get( unitviewer.GetKind(), SimBattleStage.battleRoom.Type );

								if( null != BattleUnitInfo )
								{
									m_sbTempString.Length = 0;
									string nation_sound = m_sbTempString.AppendFormat( "Char/{0}_pvp_command_{1:D2}", BattleUnitInfo.Code.ToLower(), random_num ).ToString();
									unitviewer.PlayAudio( true, nation_sound, false, 2 );
								}
							}

							if( GameDef.IsWorker( unitviewer.GetKind() ) && unitviewer.get_obj().clientObj )
							{
								int random_num = UnityEngine.Random.Range(1, 6);

								BaseTable.NrUnitInfo BattleUnitInfo = NrTSingleton< BaseTable.TableUnitInfo >.Instance.Get( unitviewer.GetKind(), SimBattleStage.battleRoom.Type );

								if( null != BattleUnitInfo )
								{
									m_sbTempString.Length = 0;
									string worker_sound = m_sbTempString.AppendFormat( "Char/worker_pvp_command_{0:D2}", random_num).ToString();
									unitviewer.PlayAudio( true, worker_sound, false, 2 );
								}
							}
						}
					}
				}

				// The other two drag modes call GlobalFunc.SendTargetingUnit; this one builds the
				// request directly with the room, the general's ID, and the target ID or -10000.
				PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ req = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ();
				req.i32RoomID = SimBattleStage.battleRoom.RoomID;
				req.i32UnitID = selectgeneral.ID;
				req.i32SelUnitID = targetID;
				to.x = SyncData.Round3( to.x );
				to.y = SyncData.Round3( to.z );
				req.x = to.x;
				req.y = to.z;

				// -10000 marks a ground move with no picked target; only that case bumps
				// AttackMoveCount on the viewer's object, when the viewer and its object exist.
				if(targetID == -10000 && null != unitviewer && null != unitviewer.get_obj())
					unitviewer.get_obj().AttackMoveCount++;

				// In solo play the request is stamped with the current simulator frame plus 2. The
				// SimMsgUnitTargeting queued into the local simulator after sending uses that same
				// frame, so both carry one frame number.
				if (SimBattleStage.battleRoom.IsSoloPlay) {
					req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
				}
				
				PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ, req);

				if (SimBattleStage.battleRoom.IsSoloPlay) {
					SimBattleStage.simulator.EnqueSyncMessage(new SimMsgUnitTargeting(SimBattleStage.simulator.curSimFrame + 2, (int)selectgeneral.ID, targetID, to.x, to.z));
				}
			}
		}
	}
	
	// UI

	public void ShowGeneralUI(TUnitObj unitObj, bool show)
	{
		// Shows or hides the single-general panel for unitObj.
		if (unitObj == null)
			return;

		AttackMainPvPDlg.BottomLeftCtrl _ctrl = _bottomLeftCtrl;

		if ( null == _ctrl.Gameobj_General )
		{
			Debug.LogError( "GeneralUI is Null" );
			return;
		}

		cam = GlobalFunc.GetCamera();

		// With more than one object selected the single panel does not apply, so selObj is cleared
		// and the distribute, info and remove-building UI are hidden.
		if (cam.GetCount_SelectGameObjList() > 1)
		{
			selObj = null;
			ShowDistribute( false );
			_ctrl.Gameobj_ButtonBasicInfo.SetActive( false );
			ShowRemoveBuilding( false, string.Empty );
			return;
		}

		ShowBuildingUI( false );

		if ( !show )
		{
			// The cancel and distribution buttons stay while other objects are still selected;
			// they are turned off only when nothing is selected.
			if (cam.GetCount_SelectGameObjList() == 0)
			{
				ActiveSelectCancel( false );
				ActiveDistribution( false );
			}
			
			ShowSelectUI( false );

			_ctrl.Gameobj_GeneralSkill.SetActive( false );

			General_Side_SlicedSprite_Control( unitObj.kind,false );

		}
		else
		{
			ActiveDistribution(true);
			_ctrl.GameObj_SelectedInfo.gameObject.SetActive( false );
			_ctrl.Label_RemainTime.gameObject.SetActive( false );
			// The simulator unit supplies the name text and the portrait code. If it is missing,
			// the error is logged and the steps above remain applied.
			Simulator.BattleUnit unit = SimBattleStage.battleRoom.GetUnit( unitObj.ID );
			
			if ( null == unit )
			{
				NDebug.LogError( "해당 유닛이 없습니다." + unitObj.ID );
				return;
			}

			ShowMagicUI(unitObj);

			string uniteName = ValtaNix.NTextManager.Instance.GetText( unit.Info.NameLangType, unit.Info.NameLangIDX, string.Empty );

			_ctrl.Label_GeneralName.text = uniteName;

			ShowSelectUI( true );
			ActiveSelectCancel( true );
			_ctrl.Gameobj_General_All.SetActive( false );

			UIProgressBar hpbar = _ctrl.Progress_HPbar;
			// The HP bar is read from selObj, not from unitObj.
			hpbar.value = selObj.GetCurrentHPValue();

			// All highlight frames are cleared before this kind's frame is lit, so only one side
			// entry is highlighted.
			All_General_Side_SlicedSprite_Control( false );
			General_Side_SlicedSprite_Control( unitObj.kind, true );

			// The face and cancel-face sprites use the same Pot_{Code}_attackMain name as the
			// side-list portraits.
			string generalface_name = string.Format("Pot_{0}_attackMain", unit.Info.Code );
			_ctrl.Sprite_Face.spriteName = generalface_name;
			_ctrl.Sprite_Cancel_Face.spriteName = generalface_name;
		}
	}

	/// <summary>
	/// Toggling the building UI here only toggles the remove-building UI, passing an empty string.
	/// </summary>
	void ShowBuildingUI( bool bActive )
	{
		ShowRemoveBuilding( bActive, string.Empty );
	}

    /// <summary>
    /// The parameterless form passes false to the overload.
    /// </summary>
    void Update_DistributeUI()
    {
        Update_DistributeUI( false );
    }

}
