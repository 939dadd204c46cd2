/*
 * Lets the player drop a typed marker on the battlefield in RTS battles. It shows the marker
 * locally, sends it to the server, and in solo play also queues it straight into the simulator.
 * SetPingType moves the ping state from PS_TYPE_SETTING to PS_READY, and a send moves it to
 * PS_START. Initialize must succeed first, because cancel and send act on the PvP attack dialog it
 * finds.
 */
using UnityEngine;
using System;
using PROTOCOL.GAME;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using Simulator;

public class SmartPingManager : MonoBehaviour {

    public enum ePingType
    {
        PT_NONE = 0,
        PT_ON_MY_WAY,
        PT_WARNING,
        PT_ATTACK,
        PT_MAX,
    }

    public enum ePingState
    {
        PS_NONE = 0,
        PS_TYPE_SETTING,
        PS_READY,
        PS_START,
        PS_MAX,
    }

    private static GameObject RootGameObject;
    //InGameManager의 Instance와 비슷한 녀석이라 보면 되겠습니다.
    private static string RootGameObjectName = "@SmartPingManager";
    /// <summary>
    /// Lazily creates a GameObject and attaches the component. The object is not marked
    /// DontDestroyOnLoad here, so a scene change can destroy it, and the next access then makes a
    /// new one that needs Initialize again.
    /// </summary>
    public static SmartPingManager Instance
    {
        get
        {
            if (Inst == null)
            {
                RootGameObject = new GameObject(RootGameObjectName);
                Inst = RootGameObject.AddComponent<SmartPingManager>();
            }

            return Inst;
        }
    }
    private static SmartPingManager Inst = null;

    private ePingState m_ePingState = ePingState.PS_NONE;

    private Vector3 m_vTargetPos = new Vector3(0, 0, 0);

    private ePingType m_eTargetPingType = ePingType.PT_NONE;

    private AttackMainPvPDlg m_AttackMainPVPDlg = null;

	public bool Initialize()
	{
        m_AttackMainPVPDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>(
            "AttackMain_PVP10");

        if( m_AttackMainPVPDlg == null )
        {
            Debug.LogError(string.Format(
                "SmartPingManager is Initialize Call Check !!"));
            return false;
        }
        return true;
	}

	/// <summary>
	/// Does nothing outside RTS battles. The target frame is two past the current simulation frame,
	/// and that same frame goes to both the server request and the solo message.
	/// </summary>
	public void SendPingPacket(Vector3 vTargetPos)
    {
        if (SimBattleStage.battleRoom.BattleType
                            == Simulator.SimBattleRoom.eBattleType.RTS)
        {

            m_vTargetPos = vTargetPos;

            SmartPingCancel();
            ShowSmartPingEffect(vTargetPos);

            GS_USE_SMART_PING_REQ smartPing = new GS_USE_SMART_PING_REQ();

            smartPing.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;

            smartPing.i64UID = NrTSingleton<CUser>.Instance.UID;
            smartPing.i32Type = (Int32)m_eTargetPingType;
            smartPing.fPingPosX = vTargetPos.x;
            // The ground plane's z coordinate becomes the packet's Y coordinate.
            smartPing.fPingPosY = vTargetPos.z;

            SendPacket.GetInstance().SendObject(
            ePACKET_ID.GS_USE_SMART_PING_REQ, smartPing);

            // In solo play the same ping is also queued into the local simulator for that frame.
            if (SimBattleStage.battleRoom.IsSoloPlay == true)
            {

                SimBattleStage.simulator.EnqueSyncMessage(
                new SimMsgUseSmartPing(SimBattleStage.simulator.curSimFrame + 2,
                    smartPing.i64UID, //유저ID
                    smartPing.i32Type, //Type
                    smartPing.fPingPosX, //X좌표 
                    smartPing.fPingPosY //Y좌표
            ));

            }

            SetPingState(ePingState.PS_START);
        }
    }

    public void SetPingState(ePingState eState)
    {
        m_ePingState = eState;
    }
    
    public ePingState GetPingState()
    {
        return m_ePingState;
    }

    /// <summary>
    /// Only advances the state from PS_TYPE_SETTING to PS_READY; in any other state only the type
    /// changes.
    /// </summary>
    public void SetPingType(ePingType eType)
    {
        m_eTargetPingType = eType;

        if (m_ePingState == ePingState.PS_TYPE_SETTING)
        {
            m_ePingState = ePingState.PS_READY;
        }
    }


    /// <summary>
    /// Requires Initialize to have found the dialog first.
    /// </summary>
    public void SmartPingCancel()
    {
        m_AttackMainPVPDlg.OnClickSmartPing();
        m_AttackMainPVPDlg.SetSmartPingType( false );
    }

    public void ShowSmartPingEffect(Vector3 vTargetPos)
    {
        string strEffectName = string.Empty;
        string strMinimapEFfName = string.Empty;

        // PT_NONE and PT_MAX match no case and leave both names empty.
        switch( m_eTargetPingType )
        {
            case ePingType.PT_ON_MY_WAY:
                strEffectName = "Prefabs/Effects/eff_grid_ping_move";
                strMinimapEFfName = "eff_ui_ping_move";
                break;
            case ePingType.PT_WARNING:
                strEffectName = "Prefabs/Effects/eff_grid_ping_caution";
                strMinimapEFfName = "eff_ui_ping_caution";
                break;
            case ePingType.PT_ATTACK:
                strEffectName = "Prefabs/Effects/eff_grid_ping_attack";
                strMinimapEFfName = "eff_ui_ping_attack";
                break;

        }

        bool bShowdMinimapEff = PvpMiniMap.Instance.ShowMinimapEffect(
                new Vector3(vTargetPos.x, 0, vTargetPos.z),
                strMinimapEFfName,
                7.0f
                );

        // The world effect spawns only when the minimap effect reports success. Both take the same
        // 7.0f argument, and both sit at height 0.
        if( bShowdMinimapEff )
        {
            InstantObjectManager.Make(strEffectName,
                new Vector3( vTargetPos.x, 0.0f, vTargetPos.z),
                7.0f,
                null);
        }
    }
    
}
