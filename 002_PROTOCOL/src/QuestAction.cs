/*
 * Scripted actions for quest and tutorial event triggers. Each class derives from
 * EventTriggerSystem.Action and takes its settings from public fields. OnActive resets or resolves
 * per-run state, Init performs the one-shot work, and Execute is polled, returning true while work
 * remains and false when done. IsNext reports whether the chain may move on. Battle actions branch
 * on GlobalFunc.IsSimulatorIntegration: they either call BattleRoom directly or enqueue a
 * simulator message two frames ahead. Timers measure elapsed Time.realtimeSinceStartup, which
 * ignores Time.timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reserves Count support units of the siege unit named by Unit for the offense side. The work
/// happens entirely in Init, and the action completes at once.
/// </summary>
public class Action_SupportUnitReserve : EventTriggerSystem.Action
{
	public string	Unit = string.Empty;
	public int		Count = 1;

	/// <summary>
	/// Resolved from Unit in OnActive, and Init treats -1 as a failed lookup. OnActive must
	/// therefore run before Init; otherwise this stays 0 and the check does not catch a bad code.
	/// </summary>
	int				UnitKind = 0;

	public override void	OnActive()
	{
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode( Unit, BaseTable.NrUnitInfoType.SIEGE );
		BaseTable.NrUnitInfo ui = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( UnitKind, BaseTable.NrUnitInfoType.SIEGE );
		// A Type 2 unit overwrites the configured Count with 1, and the change stays on the object
		// for later runs. For example, Count 5 becomes 1.
		if (ui != null)
		{
			if (ui.Type == 2)
				Count = 1;
		}
	}

	public override void	Init()
	{
		// On a failed lookup nothing is reserved and no sound plays, but the action still
		// completes because Execute and IsNext are constant.
		if ( UnitKind == -1 )
		{
			NDebug.LogError( "Wrong UnitCode!" );
			return;
		}

		BaseTable.NrUnitInfo uiInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( UnitKind, BaseTable.NrUnitInfoType.SIEGE );
		if (uiInfo != null)
		{
			// A Type 2 unit is not reserved again if any of that kind is already reserved. Normal
			// play checks the BattleRoom count, and simulator integration checks the viewer's
			// RUT_QUEST count. Both early returns also skip the sound below.
			if (uiInfo.Type == 2)
			{
				if (!GlobalFunc.IsSimulatorIntegration())
				{
					if (NrTSingleton<BattleRoom>.Instance.GetReservedUnitCount( BattleRoom.eAlly.Offense, UnitKind ) > 0)
						return;		// 이미 예약되어 있는 기본유닛이면 또다시 예약하지 않는다
				}
				else 
				{
					if (BattleRoomViewer.Instance.GetReserveUnitCount( GameDef.eReserveUnitType.RUT_QUEST, UnitKind ) > 0)
						return;		// 이미 예약되어 있는 기본유닛이면 또다시 예약하지 않는다
				}
			}
		}

		if (!GlobalFunc.IsSimulatorIntegration())
		{
			// The support type is set to the enum's default value before BattleRoom records the
			// reservation for the offense side.
			ReserveUnitInfo info = new ReserveUnitInfo( UnitKind, 0, Count, "Unit" );
			info.SetSupportUnitType( default( GameDef.eReserveUnitType ) );
			NrTSingleton<BattleRoom>.Instance.SetQuestReserveUnitCount( BattleRoom.eAlly.Offense, info );
			// The flag is set and the UI refreshed only after the count is stored, so the refresh
			// shows the new reservation.
			NrTSingleton<BattleRoom>.Instance.isQuestAddUnit = true;
			NrTSingleton<BattleRoom>.Instance.UpdateReservedUnitCountUI();
		}
		else
		{
			BattleRoomViewer.IsQuestAddUnit = true;
			// Under simulator integration, the reservation goes through the queue instead: the
			// message carries the user's UID, the unit kind, its level from CTerritory and Count,
			// timed for curSimFrame + 2.
			Simulator.SimQuestUnitInfo syncMsg = new Simulator.SimQuestUnitInfo( SimBattleStage.simulator.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, UnitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel( UnitKind ), Count );
			SimBattleStage.simulator.EnqueSyncMessage( syncMsg );
		}
		AudioManager.Instance.PlaySFX( MainCameraController.FollowTarget, "ETC/UI_SFX_VITALIZATION", true, AudioManager.ePlayType.OVERLAP );
	}

	/// <summary>
	/// Execute returns false and IsNext returns true, so the action finishes on its first poll.
	/// </summary>
	public override bool	Execute()
	{
		return false;
	}

	public override bool	IsNext()
	{
		return true;
	}
	
	public override string	GetComment()
	{
		return string.Format( "{0} 유닛 {1}명을 지원 예약 해준다.", Unit, Count );
	}
}
public class Action_TimeWait : EventTriggerSystem.Action
{
	/// <summary>
	/// Seconds of real time to wait, counted from Init.
	/// </summary>
	public float	WaitTime;

	float	_StartTime;

	public override void	Init()
	{
		_StartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Keeps running until IsNext passes. With WaitTime 2 and Init at 10.0, a poll at 11.5 returns
	/// true and one at 12.0 returns false.
	/// </summary>
	public override bool	Execute()
	{
		if ( IsNext() == true )
		{
			return false;
		}

		return true;
	}

	public override bool	IsNext()
	{
		// Start time never exceeds current real time, so the absolute difference is the elapsed
		// time. A WaitTime of zero or below passes on the first poll.
		if ( System.Math.Abs( _StartTime - Time.realtimeSinceStartup ) >= WaitTime )
		{
			return true;
		}

		return false;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 초 동안 기다린다.", WaitTime.ToString() );
	}
}
public class Action_TriggerActive : EventTriggerSystem.Action
{
	public string	TriggerName = string.Empty;

	public override void	Init()
	{
		// The lookup is limited to the parent's GroupKind, so TriggerName must name a trigger in
		// the same group; the result is used without a null check.
		EventTriggerSystem.EventTrigger trigger = EventTriggerSystem.EventTriggerManager.Instance.Find( Parent.GroupKind, TriggerName );
		trigger.SetActive( true );
	}

	public override bool	Execute()
	{
		return false;
	}

	public override bool	IsNext()
	{
		return true;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 트리거를 활성화 시킨다.", TriggerName );
	}
}
public class Action_UIButtonClickWait : EventTriggerSystem.Action
{
	public string	Panel = string.Empty;
	public string	Button = string.Empty;

	/// <summary>
	/// A private click event that Init creates and Execute disposes of. _OnEvent is set only by its
	/// callback.
	/// </summary>
	Event_UIButtonClick	_Event;
	bool				_OnEvent = false;

	/// <summary>
	/// Clearing the flag makes a reactivated action wait for a fresh click instead of reusing the
	/// last one.
	/// </summary>
	public override void	OnActive()
	{
		_OnEvent = false;
	}

	public override void	Init()
	{
		// Panel and Button are copied in before the inner event's OnActive and RegisterEvent run,
		// and OnEvent is hooked last to receive the click.
		_Event = EventTriggerSystem.EventTriggerEditUtil.CreateItem( typeof( Event_UIButtonClick ) ) as Event_UIButtonClick;
		_Event.Panel = Panel;
		_Event.Button = Button;
		_Event.OnActive();

		_Event.RegisterEvent();
		_Event.RegEventFunc( OnEvent );
	}

	public override bool	Execute()
	{
		// After the click, the listener is cleaned up and dropped so it cannot fire again, and the
		// action ends. Until then it keeps running.
		if ( IsNext() == true )
		{
			if (_Event != null) _Event.CleanEvent();
			_Event = null;
			
			return false;
		}

		return true;
	}

	public override bool	IsNext()
	{
		if ( _OnEvent == true )
		{
			return true;
		}
		
		return false;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 창의 {1} 버튼 클릭을 기다린다.", Panel, Button );
	}

	void	OnEvent()
	{
		_OnEvent = true;
	}
}
public class Action_UIButtonDisable : EventTriggerSystem.Action
{
	public string	Panel = string.Empty;
	public string	Button = string.Empty;

	public override void	Init()
	{
		// If either name is empty or the control is not found, nothing changes, but the action
		// still completes.
		if ( Panel == string.Empty || Button == string.Empty )
		{
			return;
		}

		UIButton uibutton = UITool.GetControl<UIButton>( Panel, Button );
		if ( uibutton == null )
		{
			return;
		}

		uibutton.isEnabled = false;
	}

	public override bool	Execute()
	{
		return false;
	}

	public override bool	IsNext()
	{
		return true;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 창의 {1} 버튼을 비활성화 시킨다.", Panel, Button );
	}
}
public class Action_UIButtonEnable : EventTriggerSystem.Action
{
	public string	Panel = string.Empty;
	public string	Button = string.Empty;

	public override void	Init()
	{
		// There is no empty-name guard here; a missing control simply leaves nothing to enable.
		UIButton uibutton = UITool.GetControl<UIButton>( Panel, Button );
		if ( uibutton == null )
		{
			return;
		}

		uibutton.isEnabled = true;
	}

	public override bool	Execute()
	{
		return false;
	}

	public override bool	IsNext()
	{
		return true;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 창의 {1} 버튼을 활성화 시킨다.", Panel, Button );
	}
}
public class Action_UIClose : EventTriggerSystem.Action
{
	public string	Panel = string.Empty;

	public override void	Init()
	{
		// The panel closes in Init, and the action completes on its first poll.
		UITool.ClosePanel( Panel );
	}

	public override bool	Execute()
	{
		return false;
	}

	public override bool	IsNext()
	{
		return true;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} â�� ����.", Panel );
	}
}
public class Action_UIEffectShow : EventTriggerSystem.Action
{
	/// <summary>
	/// A slash-separated path: the first segment names a UI form, and each later segment names a
	/// direct child of the previous one. "Form/Frame/Btn" resolves form "Form", then its child
	/// "Frame", then that child's "Btn".
	/// </summary>
	public string	PanelName = string.Empty;
	public string	EffectName = string.Empty;
	public float	ShowTime = 3f;
	/// <summary>
	/// When true, the action finishes at once, but the spawned effect still lives for ShowTime
	/// because its destruction is scheduled in Init.
	/// </summary>
	public bool		isNextAction_Go = false;
		
	GameObject		_Effect = null;
	float			_StartTime = 0f;
	
	string			_EffectPath = string.Empty;
	

	/// <summary>
	/// Deactivation does nothing, so the effect is removed only by its scheduled destroy.
	/// </summary>
	public override void OnDeActive()
	{
	}

	public override void	Init()
	{
		Transform obj = null;
		string[] splitName = PanelName.Split( '/' );
		if (splitName != null)
		{
			UIForm uiform = UIFormManager.Instance.FindUIForm( splitName[0] );
			obj = uiform.transform;
			for ( int i = 1; i < splitName.Length; i++ )
			{
				obj = NkUtil.GetChildNoRecursive( obj, splitName[ i ] );
			}
		}
		// The prefab is loaded from Prefabs/Effects/ plus EffectName, instantiated, and placed at
		// the world position of the transform resolved from PanelName.
		_EffectPath = "Prefabs/Effects/";
		_EffectPath += EffectName;
		Object origin = TsLoaderManager.Instance.Load_Object(_EffectPath, TsLoadRequest.LoadType.None);
		
		GameObject go = Object.Instantiate(origin) as GameObject;
		
		go.transform.position = obj.position;
		// In RTS mode, a sound is also played through the AttackMain_PVP10 dialog.
		if (BattleRoomViewer.IsRTS)
		{
			AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
			AudioManager.Instance.PlayUI(dlg.UIObject, "ETC/UI_SFX_VITALIZATION", AudioManager.ePlayType.NONE);
		}
		// The effect is destroyed ShowTime seconds later. _StartTime starts the same interval for
		// IsOverTime, so the wait and the effect end together.
		Object.DestroyObject(go, ShowTime);
		_StartTime = Time.realtimeSinceStartup;
	}

	public override bool	Execute()
	{
		// Without isNextAction_Go, the action runs until ShowTime elapses.
		if (isNextAction_Go)
		{
			return false;
		}

		return !IsOverTime();
	}

	public override bool	IsNext()
	{
		if (isNextAction_Go)
		{
			return true;
		}

		return IsOverTime();
	}

	protected bool	IsOverTime()
	{
		if ( System.Math.Abs( _StartTime - Time.realtimeSinceStartup ) >= ShowTime )
		{
			return true;
		}

		return false;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 창을 {1}초 동안 가르킨다.", PanelName, ShowTime.ToString() );
	}
}
/// <summary>
/// Animates the AttackMain_PVP10 dialog's TutoHand from the start point to the end point in local
/// coordinates. The tween replays until the dialog's isTutoHandEnd is set, or plays once when
/// isLimitless is false.
/// </summary>
public class Action_UIHandPointShow : EventTriggerSystem.Action
{
	public float START_X;
    public float START_Y;
    public float END_X;
    public float END_Y;
    public float PlayTime = 0.5f;
    public bool isLimitless = true;

    private float start_time = 0f;
    private float show_time = 0f;

    private AttackMainPvPDlg dlg;

    public override void OnDeActive()
    {
    }
    public override void Init()
    {
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        start_time = Time.realtimeSinceStartup;
        // Gives each loop half a second beyond the tween. With PlayTime 0.5, the hand restarts
        // every 1.0 s, and the first showing also waits that long after Init, since start_time is
        // Init's time.
        show_time = PlayTime + 0.5f;
        // Clears any earlier end so this run loops; Action_UIPointRemove sets it back to true.
        dlg.isTutoHandEnd = false;
    }

    public override bool Execute()
    {
        if (isLimitless)
        {
            // Once the end flag is set, the hand is hidden and the action finishes; until then it
            // keeps running.
            if (dlg.isTutoHandEnd)
            {
                dlg.TutoHand.SetActive(false);
                return false;
            }

            // The interval restarts before the tween is launched, so the next replay is measured
            // from this one.
            if (System.Math.Abs(start_time - Time.realtimeSinceStartup) > show_time)
            {
                start_time = Time.realtimeSinceStartup;
                ShowTutoHand();
            }

            return true;
        }
        else
        {
            // Non-looping mode launches a single tween on the first poll and finishes immediately.
            ShowTutoHand();
            return false;
        }
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Empty;
    }

    void ShowTutoHand()
    {
        dlg.TutoHand.SetActive(true);
        // The hand is snapped to the start point with its own z kept, so the tween starts from the
        // same place on every loop.
        dlg.TutoHand.transform.localPosition = new Vector3(START_X, START_Y, dlg.TutoHand.transform.localPosition.z);

        Vector3 toPosition = new Vector3(END_X, END_Y, dlg.TutoHand.transform.localPosition.z);
        Hashtable param = new Hashtable();
        param.Add("position", toPosition);
        param.Add("islocal", true);
        param.Add("easetype", iTween.EaseType.spring);
        param.Add("time", PlayTime);
        // iTween calls TutoHandEnd on the dialog's UIObject when the move completes.
        param.Add("oncomplete", "TutoHandEnd");
        param.Add("oncompletetarget", dlg.UIObject);
        iTween.MoveTo(dlg.TutoHand, param);
    }
}
public class Action_UIOpen : EventTriggerSystem.Action
{
	public string	Panel = string.Empty;

	public override void	Init()
	{
		UITool.OpenPanel( Panel );
	}

	public override bool	Execute()
	{
		return false;
	}

	public override bool	IsNext()
	{
		return true;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 창을 연다.", Panel );
	}
}
public class Action_UIPointRemove : EventTriggerSystem.Action
{
    public override void OnDeActive()
    {
    }

    /// <summary>
    /// Setting isTutoHandEnd stops a looping Action_UIHandPointShow on its next poll. QuestManager
    /// then removes its registered UI effect objects, which include arrows that Action_UIPointShow
    /// registered with a negative ShowTime.
    /// </summary>
    public override void Init()
    {
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.isTutoHandEnd = true;
        NrTSingleton<QuestManager>.Instance.Remove_UI_EffectObj();
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("UI에 출력되고 있는 이팩트 들을 지운다");
    }
}
/// <summary>
/// Attaches an arrow prefab under a panel element and offsets it from the element's BoxCollider
/// center according to Direction. The arrow is kept for ShowTime seconds, or indefinitely when
/// ShowTime is negative, and can be limited to show only while a given building is selected.
/// </summary>
public class Action_UIPointShow : EventTriggerSystem.Action
{
	
	public enum _DIRECTON
	{
		LEFT = 0,
		RIGHT,
		UP,
		DOWN
	}
	
	public string	PanelName = string.Empty;
	/// <summary>
	/// A negative value means the arrow never times out, and it is also handed to QuestManager.
	/// </summary>
	public float	ShowTime = 3f;

	public _DIRECTON		Direction = _DIRECTON.RIGHT;
	/// <summary>
	/// If this resolves to a building kind, Execute shows the arrow only while that kind of
	/// building is selected.
	/// </summary>
	public string			BuildingCode = string.Empty;
	
	GameObject		_Arrow = null;
	float			_StartTime = 0f;
	string			_ArrowPath = "Interface/tuto_arrow";
	/// <summary>
	/// Stays -1 when there is no building filter, and Execute treats -1 as none.
	/// </summary>
	int				SelectBuildng = -1;

	public override void OnDeActive()
	{
		if ( _Arrow != null )
		{
			GameObject.Destroy( _Arrow );
			_Arrow = null;
		}
	}

	public override void	Init()
	{
		// The arrow prefab is loaded without being instantiated. If loading fails, _Arrow stays
		// null and Execute finishes on its first poll.
		Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if ( null == obj ) 
		{
			return;
		}
		Transform objTransform = null;
		string[] splitName = PanelName.Split( '/' );
		if (splitName != null)
		{
			UIForm uiform = UIFormManager.Instance.FindUIForm( splitName[0] );
			objTransform = uiform.transform;
			for ( int i = 1; i < splitName.Length; i++ )
			{
				objTransform = NkUtil.GetChildNoRecursive( objTransform, splitName[ i ] );
			}
		}
		
		_Arrow = Object.Instantiate(obj) as GameObject;
		
		
		if (null == _Arrow) return;
		
		// Parenting to the target makes the local position and rotation set below relative to that
		// element.
		_Arrow.transform.parent = objTransform;
		
		// The collider is taken from the element or its children. Without one, Init returns with
		// the arrow parented but not repositioned, and neither the timer nor the building kind is
		// updated.
		BoxCollider box =(BoxCollider) objTransform.gameObject.GetComponent(typeof(BoxCollider));
		if (null == box)
		{
			box = (BoxCollider)objTransform.gameObject.GetComponentInChildren(typeof(BoxCollider));

			if (null == box) return;
		}
		
		float x_size = 0f;
		float y_size = 0f;
		float z_size = -10f;
		float scale_size = 1f;
		float rot_z = 0f;
		
		
		if (null != box)
		{
			// Each direction sets an offset and a z rotation. DOWN adds 85 to y with rotation 0,
			// UP subtracts 85 with 180, LEFT adds 100 to x with 270, and any other value subtracts
			// 100 from x with 90. A center of (20, -10) with UP gives a local position of (20,
			// -95, -10).
			switch (Direction)
			{
				case _DIRECTON.DOWN :
				{
					x_size = box.center.x;
                        y_size = box.center.y + 85.0f;
					rot_z = 0f;
					break;
				}
				case _DIRECTON.UP :
				{
					x_size = box.center.x;
                        y_size = box.center.y - 85.0f;
					rot_z = 180f;
					break;
				}
				case _DIRECTON.LEFT :
				{
					y_size = box.center.y;
					x_size = box.center.x + 100f;
					rot_z = 270f;
						break;
				}
				default :
				{
					y_size = box.center.y;
					x_size = box.center.x - 100f;
					rot_z = 90f;
					break;
				}
			}
		}
		
		Vector3 vec = new Vector3();
		vec.x = scale_size;
		vec.y = scale_size;
		vec.z = scale_size;
		_Arrow.transform.localScale = vec;
		
		Vector3 new_pos = new Vector3();
		new_pos.x = x_size;
		new_pos.y = y_size;
		new_pos.z = z_size;
		_Arrow.transform.localPosition = new_pos;
		
		Vector3 new_rot = new Vector3();
		new_rot.x = 0;
		new_rot.y = 0;
		new_rot.z = rot_z;
		_Arrow.transform.localEulerAngles = new_rot;

        // The prefab must carry a UIPanel; depth 80 sets where it draws among panels.
        _Arrow.GetComponent<UIPanel>().depth = 80;
		_Arrow.SetActive(true);

		// Registering the arrow lets Action_UIPointRemove clear an arrow that would otherwise
		// never time out.
		if (ShowTime < 0)
		{
			NrTSingleton<QuestManager>.Instance.Add_UI_EffectObj( _Arrow );
		}
		_StartTime = Time.realtimeSinceStartup;

		SelectBuildng = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode( BuildingCode, BaseTable.NrBuildingInfoType.SIEGE );
	}

	public override bool	Execute()
	{
		// With a building filter, visibility follows the current selection on every poll. Without
		// a filter, a missing arrow ends the action.
		if (SelectBuildng != -1 && null != _Arrow)
		{
			TBaseObj selectObj = NrTSingleton< TSelectBuildingManager >.Instance.SelectObj;
			if (selectObj == null || selectObj.kind != SelectBuildng)
				_Arrow.SetActive(false);
			else if ( selectObj!=null && selectObj.kind == SelectBuildng)
					_Arrow.SetActive(true);
		}
		else
		{
			if (null == _Arrow) return false;
		}

		// Otherwise the action runs until ShowTime elapses, and never ends for a negative
		// ShowTime.
		return !IsOverTime();
	}

	public override bool	IsNext()
	{
		// The chain may move on while the arrow is still shown; Action_UIPointShowWait overrides
		// this to wait.
		return true;
	}

	protected bool	IsOverTime()
	{
		// A negative ShowTime disables the timeout entirely.
		if (ShowTime < 0)
			return false;

		if ( System.Math.Abs( _StartTime - Time.realtimeSinceStartup ) >= ShowTime )
		{
			return true;
		}

		return false;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 창을 {1}초 동안 가르킨다.", PanelName, ShowTime.ToString() );
	}
}
public class Action_UIPointShowWait : Action_UIPointShow
{
	public override bool	IsNext()
	{
		// Holds the chain until ShowTime elapses, so with a negative ShowTime it never passes.
		return IsOverTime();
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 창을 {1}초 동안 가르키며 기다린다.", PanelName, ShowTime.ToString() );
	}
}
/// <summary>
/// Puts one description unit, or all of them, into an animation state and re-applies that state
/// about once a second. After PlayTime seconds it sets them back to Idle and finishes.
/// </summary>
public class Action_UnitAnimation : EventTriggerSystem.Action
{
	public AnimationController.eState _2D_AniState = AnimationController.eState.Idle;
    public GameDef.eAni _3D_AniState;
    public bool is3DChar = false;

    /// <summary>
    /// A key into BattleRoom.DescriptionUnitList after a cast to short, so values outside the short
    /// range wrap. For example, 40000 becomes -25536.
    /// </summary>
    public int DescriptionUnitID = 10000;
	public float PlayTime = 1f;
    /// <summary>
    /// When true, every description unit is animated and has IsQuestDescriptionUnit cleared, and
    /// DescriptionUnitID is used only in the simulator message.
    /// </summary>
    public bool AllUnitEnd = false;

    private BattleUnit unit;
    private BaseTable.NrUnitInfo unitinfo;
    private float StartTime;
    /// <summary>
    /// Holds the time of the last re-apply, and it is not reset by Init. Its initial 1 means the
    /// first re-apply happens on the first poll once real time reaches 2 seconds.
    /// </summary>
    private float CheckTime = 1f;

    public override void Init()
    {
        StartTime = Time.realtimeSinceStartup;

        if (!GlobalFunc.IsSimulatorIntegration())
        {
            if (!AllUnitEnd)
            {
                short key = (short)(DescriptionUnitID);
                unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[key];
                unit.baseObj.aniControl.SetState(_2D_AniState);
                unit.baseObj.aniControl.ForceStart();
            }
            else
            {
                foreach (KeyValuePair<short, BattleUnit> t in NrTSingleton<BattleRoom>.Instance.DescriptionUnitList)
                {
                    unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[t.Key];
                    unit.IsQuestDescriptionUnit = false;
                    if (unit.baseObj.aniControl)
                    {
                        unit.baseObj.aniControl.SetState(_2D_AniState);
                        unit.baseObj.aniControl.ForceStart();
                    }
                }

            }
        }
        else
        {
            // The simulator receives the state as an int: the 3D enum when is3DChar is set,
            // otherwise the 2D one, timed for curSimFrame + 2.
            int aniStat;
            if (is3DChar)
                aniStat = (int)_3D_AniState;
            else
                aniStat = (int)_2D_AniState;
            Simulator.SimMsgUnitAnimation syncMsg = new Simulator.SimMsgUnitAnimation( SimBattleStage.simulator.curSimFrame + 2, DescriptionUnitID, aniStat, AllUnitEnd );
            SimBattleStage.simulator.EnqueSyncMessage( syncMsg );
        }
    }

    public override bool Execute()
    {
        // Once PlayTime has elapsed, the same units are set back to Idle and the action ends. With
        // PlayTime 1 and Init at 5.0, the reset happens on the first poll at or after 6.0.
        if (System.Math.Abs(StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            if (!GlobalFunc.IsSimulatorIntegration())
            {
                if (!AllUnitEnd)
                {
                    short key = (short)(DescriptionUnitID);
                    unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[key];
                    if (unit.baseObj.aniControl)
                    {
                        unit.baseObj.aniControl.SetState(AnimationController.eState.Idle);
                        unit.baseObj.aniControl.ForceStart();
                    }
                }
                else
                {
                    foreach (KeyValuePair<short, BattleUnit> t in NrTSingleton<BattleRoom>.Instance.DescriptionUnitList)
                    {
                        unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[t.Key];
                        unit.IsQuestDescriptionUnit = false;
                        if (unit.baseObj.aniControl)
                        {
                            unit.baseObj.aniControl.SetState(AnimationController.eState.Idle);
                            unit.baseObj.aniControl.ForceStart();
                        }
                    }

                }
            }
            else
            {
                int aniStat;
                if (is3DChar)
                    aniStat = (int)GameDef.eAni.Idle;
                else
                    aniStat = (int)AnimationController.eState.Idle;
                Simulator.SimMsgUnitAnimation syncMsg = new Simulator.SimMsgUnitAnimation( SimBattleStage.simulator.curSimFrame + 2, DescriptionUnitID, aniStat, AllUnitEnd );
                SimBattleStage.simulator.EnqueSyncMessage( syncMsg );
            }
            return false;
        }

        // Between start and end, the configured state is forced again at least one second apart,
        // and CheckTime then moves to now.
        if (System.Math.Abs(CheckTime - Time.realtimeSinceStartup) >= 1f)
        {
            if (!GlobalFunc.IsSimulatorIntegration())
            {
                if (!AllUnitEnd)
                {
                    short key = (short)(DescriptionUnitID);
                    unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[key];
                    if (unit.baseObj.aniControl)
                    {
                        unit.baseObj.aniControl.SetState(_2D_AniState);
                        unit.baseObj.aniControl.ForceStart();
                    }
                }
                else
                {
                    foreach (KeyValuePair<short, BattleUnit> t in NrTSingleton<BattleRoom>.Instance.DescriptionUnitList)
                    {
                        unit = NrTSingleton<BattleRoom>.Instance.DescriptionUnitList[t.Key];
                        unit.IsQuestDescriptionUnit = false;
                        if (unit.baseObj.aniControl)
                        {
                            unit.baseObj.aniControl.SetState(_2D_AniState);
                            unit.baseObj.aniControl.ForceStart();
                        }
                    }

                }
            }
            else
            {
                int aniStat;
                if (is3DChar)
                    aniStat = (int)_3D_AniState;
                else
                    aniStat = (int)_2D_AniState;
                Simulator.SimMsgUnitAnimation syncMsg = new Simulator.SimMsgUnitAnimation( SimBattleStage.simulator.curSimFrame + 2, DescriptionUnitID, aniStat , AllUnitEnd);
                SimBattleStage.simulator.EnqueSyncMessage( syncMsg );
            }

            CheckTime = Time.realtimeSinceStartup;

        }
        return true;
    }

    public override bool IsNext()
    {
        // IsNext runs Execute itself, so each IsNext call also performs Execute's re-apply or Idle
        // reset as a side effect.
        return !Execute();
    }

    public override string GetComment()
    {
        if (is3DChar)
            return string.Format("{0}번 유닛의 애니매이션을 {1} 로 설정한다", DescriptionUnitID.ToString(), _3D_AniState.ToString());
        else
            return string.Format("{0}번 유닛의 애니매이션을 {1} 로 설정한다", DescriptionUnitID.ToString(), _2D_AniState.ToString());
    }
}
public class Action_UnitCreate : EventTriggerSystem.Action
{
	/// <summary>
	/// Gives the step applied to the spawn point after each unit. SouthEast and NorthWest change Y;
	/// SouthWest and NorthEast change X.
	/// </summary>
	public enum	eDropDirection
	{
		SouthEast	= 0,
		NorthWest	= 1,
		SouthWest	= 2,
		NorthEast	= 3,
	}

	public enum	eDescription
	{
		BatteleUnit	= 0,
		DescriptionUnit = 1,
	}

	/// <summary>
	/// These values are never used as numbers; Execute maps each one to a facing angle.
	/// </summary>
	public enum eAniDirection
	{
		SouthEast			= 3,
		NorthWest			= 7,
		SouthWest			= 5,
		NorthEast			= 1,
		East				= 2,
		West				= 6,

	}
	public BattleRoom.eAlly	Ally;

	public string				Unit = string.Empty;
	public int					Count = 1;
	public int					Point_x;
	public int					Point_y;
	public float				Delay = 0.5f;
	public eDropDirection		DropDirection;
	public int					DropDistance = 1;
	public eDescription			UnitType;
	/// <summary>
	/// ID of the first description soldier; each later one takes the next ID.
	/// </summary>
	public int					DescriptionUnitID = 10000;
	public eAniDirection		LookAt = eAniDirection.NorthEast;
	
	int							UnitKind;
	int							_DroppedCount;
	float						_PreDropTime;
	int							X;
	int							Y;
	int							ID;
	float						angle;
	

	/// <summary>
	/// Working copies are reset from the public fields, so each activation spawns from the
	/// configured point and ID again.
	/// </summary>
	public override void	OnActive()
	{
		_DroppedCount = 0;
		X = Point_x;
		Y = Point_y;
		ID = DescriptionUnitID;

		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode( Unit, BaseTable.NrUnitInfoType.SIEGE );
		// If Unit matches no code, it is parsed as a numeric kind; non-numeric text makes
		// int.Parse throw a FormatException.
		if (UnitKind < 0 && Unit != null && Unit != string.Empty)
			UnitKind = int.Parse(Unit);
	}

	public override void	Init()
	{
		// Starting the timer here makes the first unit wait a full Delay after Init.
		_PreDropTime = Time.realtimeSinceStartup;
	}

	public override bool	Execute()
	{
		// One unit is spawned per poll once Delay has passed since the last spawn. With Delay 0.5
		// and Count 3, units appear at about 0.5, 1.0 and 1.5 s after Init.
		if ( System.Math.Abs( _PreDropTime - Time.realtimeSinceStartup ) < Delay )
		{
			return true;
		}
		if (!GlobalFunc.IsSimulatorIntegration())
		{
			if (UnitType == eDescription.BatteleUnit)
			{
				NrTSingleton<BattleRoom>.Instance.CreateNewSoldier(-1, Ally, UnitKind, X, Y, false);
			}
			else
			{
				switch (LookAt)
				{
					case eAniDirection.SouthEast:		angle = 170f; break;
					case eAniDirection.NorthWest:		angle = 0f; break;
					case eAniDirection.SouthWest:		angle = 220f; break;
					case eAniDirection.NorthEast:		angle = 60f; break;
					case eAniDirection.East:		angle = 110f; break;
					case eAniDirection.West:			angle = 290f; break;
				}

				// The ID is post-incremented, so the first soldier gets DescriptionUnitID and the
				// next gets DescriptionUnitID + 1.
				NrTSingleton<BattleRoom>.Instance.CreateQuestDescriptionSoldier((short)ID++, Ally, UnitKind, X, Y, (int)angle);
			}
		}
		else	// 시뮬레이터 연동에서는 위의 함수들이 아닌 메시지를 통해 호출하여야 한다
		{
			if ( UnitType == eDescription.BatteleUnit )
			{
				// Only the offense side uses the user's UID; otherwise -1 is sent. The level stays
				// 1 unless the simulator has a player for that UID.
				long uid = -1;
				if ( Ally == BattleRoom.eAlly.Offense )
					uid = NrTSingleton< CUser >.Instance.UID;
				int unitLv = 1;
				Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( uid );
				if ( player != null )
					unitLv = player.GetUnitLevel( UnitKind );
				Simulator.SimMsgCreateSoldier syncMsg = new Simulator.SimMsgCreateSoldier( SimBattleStage.simulator.curSimFrame + 2, uid, UnitKind, unitLv, X, Y, false, false );
				SimBattleStage.simulator.EnqueSyncMessage( syncMsg );
			}
			else
			{
				switch ( LookAt )
				{
				case eAniDirection.SouthEast: angle = 170f; break;
				case eAniDirection.NorthWest: angle = 0f; break;
				case eAniDirection.SouthWest: angle = 220f; break;
				case eAniDirection.NorthEast: angle = 60f; break;
				case eAniDirection.East: angle = 110f; break;
				case eAniDirection.West: angle = 290f; break;
				}
				long uid = -1;
				if ( Ally == BattleRoom.eAlly.Offense )
					uid = NrTSingleton< CUser >.Instance.UID;
				int unitLv = 1;
				Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( uid );
				if ( player != null )
					unitLv = player.GetUnitLevel( UnitKind );
				Simulator.SimMsgCreateQuestDescriptionSoldier syncMsg = new Simulator.SimMsgCreateQuestDescriptionSoldier( SimBattleStage.simulator.curSimFrame + 2, uid, UnitKind, unitLv, X, Y, angle );
				SimBattleStage.simulator.EnqueSyncMessage( syncMsg );
			}
		}

		// Moves the next spawn point. From (10,10) heading SouthEast with DropDistance 2 and Count
		// 3, units land at (10,10), (10,8) and (10,6).
		switch (DropDirection)
		{
			case eDropDirection.SouthEast :	Y -= DropDistance;		break;
			case eDropDirection.NorthWest :	Y += DropDistance;		break;
			case eDropDirection.SouthWest :	X -= DropDistance;		break;
			case eDropDirection.NorthEast :	X += DropDistance;		break;
		}

		_DroppedCount++;
		_PreDropTime = Time.realtimeSinceStartup;

		// Keeps running until Count units have been dropped.
		return !IsNext();
	}

	public override bool	IsNext()
	{
		return (_DroppedCount >= Count) ? true : false;
	}

	public override string	GetComment()
	{
		return string.Format( "{0} 유닛을 {1} 초마다 {2} 명을 X:{3} Y:{4}에서 시작 {5}으로 한 명씩 생성한다.", Unit, Delay.ToString(), Count.ToString(), Point_x.ToString(), Point_y.ToString(), DropDistance.ToString() );
	}
}
