/*
 * Drives an automatic ranking-battle loop as a state machine, stepped from Update while the macro
 * flag is on and the state is not E_None. Matching waits a random delay, then presses the
 * ranking-battle button on the PVP main dialog. The wait and in-battle states do nothing, so
 * outside code must move the state forward with Set_State. Starting sends a CPU-mode request, and
 * the end states click through two result dialogs before returning to matching.
 */
using UnityEngine;
using System.Collections;
using System;

public class DebugMacro : MonoBehaviour
{
    private static GameObject _owner = null;
    private static DebugMacro _instance;
    public static DebugMacro Instance
    {
        get
        {
            if (_instance == null)
            {
                CreateInstance();
            }
            return _instance;
        }
    }


    public static void CreateInstance()
    {
        if (_owner == null)
        {
            _owner = new GameObject("@DebugMacro");
            _owner.isStatic = true;
            DontDestroyOnLoad(_owner);                
        }

        if (_instance == null)
        {
            _instance = _owner.AddComponent<DebugMacro>();
        }
    }

    /// <summary>
    /// Marks this component persistent too; CreateInstance has already passed the owner object to
    /// DontDestroyOnLoad.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    public enum E_MacroState
    {
        E_None = 0,
        E_MATCHING_RANKINGBATTLE,
        E_WAIT_RANKINGBATTLE,
        E_START_RANKINGBATTLE,
        E_NOW_RANKINGBATTLE,
        E_END_RANKINGBATTLE,
        E_END_RESULT1,
        E_END_RESULT2,
        E_INTO_LOBBY,
        E_End,
    }

    /// <summary>
    /// Public and written by Set_State, so the states with empty actions advance only when other
    /// code sets them.
    /// </summary>
    public E_MacroState m_eState = E_MacroState.E_None;

    void Update()
    {
        if (false == m_IsMacro) return;
        if (E_MacroState.E_None== m_eState) return;

        Action_State();
    }

    private bool m_IsMacro = false;
    public void Set_Macro_Start(bool a_bValue)
    {
        m_IsMacro = a_bValue;

        // Clearing the flag on stop makes the next matching pass pick a fresh delay; m_eState
        // itself is kept.
        if(false == a_bValue)
            m_bSearchRankingBattle = false;
    }

    public bool Get_IsMacro() { return m_IsMacro; }
    
    public void Set_State(E_MacroState a_eState)
    {
        m_eState = a_eState;
    }

    void Action_State()
    {
        switch (m_eState)
        {
            case E_MacroState.E_MATCHING_RANKINGBATTLE: Action_Matching_RankingBattle(); break;
            case E_MacroState.E_WAIT_RANKINGBATTLE: Action_Wait_RankingBattle(); break;
            case E_MacroState.E_START_RANKINGBATTLE: Action_Start_RankingBattle(); break;
            case E_MacroState.E_NOW_RANKINGBATTLE: Action_Now_RankingBattle(); break;
            case E_MacroState.E_END_RANKINGBATTLE: Action_End_RankingBattle(); break;
            case E_MacroState.E_END_RESULT1: Action_End_Result1(); break;
            case E_MacroState.E_END_RESULT2: Action_End_Result2(); break;
            case E_MacroState.E_INTO_LOBBY: Action_IntoLobby(); break;
        }
    }


    bool m_bSearchRankingBattle = false;
    float m_fRandomMatchingTime = 0;
    float m_fMatcingtime = 0;
    void Action_Matching_RankingBattle()
    {
        // The flag makes this block run once per matching pass, so the delay and start time are
        // not re-rolled every frame.
        if (false == m_bSearchRankingBattle)
        {
            m_bSearchRankingBattle = true;
            // Picks a float from 1 to 10 seconds. With 4.2 the message ends ": 4.2", and the
            // search fires once Time.time passes the start time plus 4.2.
            m_fRandomMatchingTime = UnityEngine.Random.RandomRange(1f, 10f);
            m_fMatcingtime = Time.time;

            string strMessageFormat = string.Format("{0} : {1}", ValtaNix.NTextManager.Instance.GetText("System", 424), m_fRandomMatchingTime);
            GlobalFunc.SetSystemMessage(strMessageFormat, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
        }

        if (Time.time > m_fMatcingtime + m_fRandomMatchingTime)
        {
            Search_Matching_RankingBattle();
            // Moves to the waiting state even when the dialog lookup fails and no search was made.
            m_eState = E_MacroState.E_WAIT_RANKINGBATTLE;
        }

    }

    void Action_Wait_RankingBattle()
    {

    }

    void Action_Start_RankingBattle()
    {
        PROTOCOL.GAME.GS_PVP_CPUMODE_REQ pPacket = new PROTOCOL.GAME.GS_PVP_CPUMODE_REQ();

        // Stamps the request with the simulator's current frame and the user's UID.
        pPacket.i32SrvFrame     = SimBattleStage.simulator.curSimFrame;
        pPacket.i64OwnerUID     = NrTSingleton<CUser>.Instance.UID;
        pPacket.iscpumode       = true;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUMODE_REQ, pPacket);

        m_eState = E_MacroState.E_NOW_RANKINGBATTLE;
    }

    void Action_Now_RankingBattle()
    {


    }

    void Action_End_RankingBattle()
    {
        m_eState = E_MacroState.E_END_RESULT1;
    }

    void Action_End_Result1()
    {
        // Called every frame while the state stays E_END_RESULT1. The coroutine changes the state
        // at the end of the same frame. If the dialog is missing it logs and leaves the state
        // unchanged, so a new attempt starts each frame.
        StartCoroutine(this.Battle_Result1());
    }

    void Action_End_Result2()
    {
        StartCoroutine(this.Battle_Result2());
    }

    void Action_IntoLobby()
    {
        // Clears the search flag so the next matching pass rolls a new delay, restarting the loop.
        m_bSearchRankingBattle = false;
        m_eState = E_MacroState.E_MATCHING_RANKINGBATTLE;
    }

    void Search_Matching_RankingBattle()
    {
        PVP_MainUIDlg dlg_pvp = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6");
        if (null == dlg_pvp)
        {
            Debug.LogError("PVP_MainUIDlg 없음");
            return;
        }
        
        dlg_pvp.OnClick_SelectRankingBattle();
    }

    IEnumerator Battle_Result1()
    {
        yield return new WaitForEndOfFrame();

        PVP_BattleResultDlg dlg_battle = UIFormManager.Instance.GetUIForm<PVP_BattleResultDlg>("PVP_BattleResult6");
        if (null == dlg_battle)
        {
            Debug.LogError("PVP_BattleResultDlg 없음");
            yield break;
        }
        dlg_battle.OnClickOK();


        m_eState = E_MacroState.E_END_RESULT2;
    }

    IEnumerator Battle_Result2()
    {
        yield return new WaitForEndOfFrame();

        PVP_BattleResultAllDlg dlg_resultAll = UIFormManager.Instance.GetUIForm<PVP_BattleResultAllDlg>("PVP_BattleResultAll");
        if (null == dlg_resultAll)
        {
            Debug.LogError("PVP_BattleResultAllDlg 없음");
            yield break;
        }
        dlg_resultAll.OnClickOK();

        m_eState = E_MacroState.E_INTO_LOBBY;
    }
}
