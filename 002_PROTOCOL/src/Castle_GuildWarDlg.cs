/*
 * Shows the guild members who have applied to a siege guild battle, with a countdown, and lets the
 * local user apply, cancel, or (as an officer) remove other applicants. Open builds the list and
 * requests portraits; Update then polls the SiegeGuildBattleManager every five seconds to refresh
 * the time, the list and the buttons. UpdateApplyList relies on CreateGameObject to keep
 * m_ApplyList rows index-aligned with the manager's apply list, and the portrait callback relies
 * on that same alignment. When the manager reports the end of matching, the dialog closes and
 * either opens rival selection or shows a notice.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL.COMMON;
using static SIEGE_GUILDBATTLE.DEFINE;

public class Castle_GuildWarDlg : UIForm
{
    public static string FORM_NAME = "Castle_GuildWar";

    /// <summary>
    /// Seconds between refreshes in Update, compared against m_fStartTick.
    /// </summary>
    private const float UPDATE_TICK = 5f;

    /// <summary>
    /// One applicant row, cloned from the m_Trans_Apply template; Btn_Remove.data carries that
    /// applicant's UID for OnClickMemberRemove.
    /// </summary>
    public struct tApplyInfo
    {
        public Transform Trans_Root;
        public UILabel Label_Name;
        public UISprite Sprite_Port;
        public Transform Trans_BossIcon;
        public UIButtonEx Btn_Remove;
    }

    #region UI변수
    UIButton m_Btn_Close = null;

    UIScrollView m_ScrollVeiw_Apply = null;
    UIGrid m_Grid_Apply = null;
    Transform m_Trans_Apply = null;

    /// <summary>
    /// Rows are created on demand and only hidden when fewer applicants remain, so this list can be
    /// longer than the apply list.
    /// </summary>
    List<tApplyInfo> m_ApplyList = new List<tApplyInfo>();

    Transform m_Trans_BeforMatching = null;
    UILabel m_Label_Title = null;
    UILabel m_Label_Title_Info = null;
    UILabel m_Label_RemainingTimeNum = null;
    UILabel m_Label_BattleTime = null;
    UILabel m_Label_ConditionInfo = null;
    UILabel m_Label_Description = null;

    UIButtonEx m_Btn_Enter = null;
    UIButtonEx m_Btn_Cancel = null;

    UIButtonEx m_Btn_Help = null;

    /// <summary>
    /// Real time of the last refresh; it starts at zero, so the first visible Update after startup
    /// refreshes at once if five seconds have passed since launch.
    /// </summary>
    private float m_fStartTick = 0f;
    #endregion

    public override void BindUIControls()
    {
        base.BindUIControls();

        Transform Trans_Dlg = UIObject.transform.FindChild("Win");

        BindControl(Trans_Dlg, ref m_Btn_Close, "CloseButton");

        BindControl(Trans_Dlg, ref m_Btn_Help, "Btn_Help2");

        Transform Trans_List = UIObject.transform.FindChild("ParticipantList");
        BindControl(Trans_List, ref m_ScrollVeiw_Apply, "DragPanel");
        BindControl(Trans_List, ref m_Grid_Apply, "Grid_Participant");
        BindControl(Trans_List, ref m_Trans_Apply, "GuildWarParticipant");

        // The template stays hidden; CreateGameObject clones it and activates each clone.
        m_Trans_Apply.gameObject.SetActive(false);

        BindControl(Trans_List, ref m_Label_Title, "Label_ParticipantTitle");
        BindControl(m_Label_Title.transform, ref m_Label_Title_Info, "Label_ParticipantInfo");

        BindControl(UIObject.transform, ref m_Trans_BeforMatching, "BeforMatching");
        m_Trans_BeforMatching.gameObject.SetActive(true);
        BindControl(m_Trans_BeforMatching, ref m_Label_RemainingTimeNum, "Label_RemainingTimeNum");
        BindControl(m_Label_RemainingTimeNum.transform, ref m_Label_BattleTime, "Label_BattleTime");
        BindControl(m_Trans_BeforMatching, ref m_Label_ConditionInfo, "Label_ConditionInfo");
        BindControl(m_Label_ConditionInfo.transform, ref m_Label_Description, "Label_Description");

        BindControl(m_Trans_BeforMatching, ref m_Btn_Enter, "Button_Enter");
        BindControl(m_Trans_BeforMatching, ref m_Btn_Cancel, "Button_Cancel");

    }

    public override void BindUIEvents()
    {
        base.BindUIEvents();

        BindEvent(m_Btn_Close, new EventDelegate.Callback(Close));

        BindEvent(m_Btn_Enter, new EventDelegate.Callback(OnClickEnter));
        BindEvent(m_Btn_Cancel, new EventDelegate.Callback(OnClickCancel));

        BindEvent(m_Btn_Help, new EventDelegate.Callback(OnClickHelp));
    }

    public override void Open()
    {
        base.Open();

        // Building the rows first gives the portrait callbacks below rows to index into.
        UpdateApplyList();

        string st = ValtaNix.NTextManager.Instance.GetText("Interface", 1794);
        string str = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, st, "param", 6);
        m_Label_BattleTime.text = str;
        st = ValtaNix.NTextManager.Instance.GetText("Interface", 1793);
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, st, "time", 6);

        List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> ApplyInfo = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyList();

        for (int i = 0; i < ApplyInfo.Count; ++i)
        {
            // Portraits are fetched only outside the editor; SetUserPortrait receives both the
            // download coroutine and the direct update callback.
            if (TsPlatform.IsEditor == false)
                NrTSingleton<PortraitManager>.Instance.SetUserPortrait(ApplyInfo[i].i64UID, DownloadMemberListPortrait, UpdateMemberListPortrait);
        }
    }

    public override void Update()
    {
        base.Update();

        // A hidden dialog does no polling, and its tick is not advanced either.
        if (!Visible)
            return;

        float fTick = Time.realtimeSinceStartup - m_fStartTick;
        // For example, if m_fStartTick is 100 and the time is 103, 3 is under 5 and nothing
        // happens; at 105.2 the refresh runs and the tick is reset.
        if (UPDATE_TICK > fTick)
            return;

        m_fStartTick = Time.realtimeSinceStartup;

        // 남은 시간 갱신하고
        string st = ValtaNix.NTextManager.Instance.GetText("Interface", 1806);
        string str = string.Empty;
        string strbuf = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetRemainTime();
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, st, "time", strbuf);
        m_Label_RemainingTimeNum.text = str;


        // 간부 전용
        m_Label_Title_Info.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID));



        // Once matching has ended, the dialog closes and exactly one follow-up is chosen: rival
        // selection for an applicant who was matched, notice 273 for a user who did not apply, and
        // notice 271 for an applicant who was not matched.
        if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState() == eSTATE.SGS_MATCHING_END)
        {
            Close();

            if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsMatching() && MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyUser(NrTSingleton<CUser>.Instance.UID))
                UIFormManager.Instance.OpenUIForm<Castle_GuildWar_RivalSelectDlg>(Castle_GuildWar_RivalSelectDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
            else if (!MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyUser(NrTSingleton<CUser>.Instance.UID))
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 273), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
            }
            else if (!MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsMatching())
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 271), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
            }
        }

        // This still runs after Close in the branch above.
        UpdateApplyList();
    }

    public void UpdateApplyList()
    {
        CreateGameObject();

        List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> ApplyInfo = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyList();

        // The title reads the label, then the applicant count, then the group maximum derived from
        // the guild's member count, for example "label 3 / 10".
        m_Label_Title.text = string.Format("{0} {1} / {2}", ValtaNix.NTextManager.Instance.GetText("Interface", 1145), ApplyInfo.Count, MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetGroupMaxCnt(NrTSingleton<NewGuildManager>.Instance.GetMemberCount()));

        for (int i = 0; i < ApplyInfo.Count; ++i)
        {
            // Index i is valid here because CreateGameObject has just made m_ApplyList at least as
            // long as the apply list.
            m_ApplyList[i].Trans_BossIcon.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.IsMaster(ApplyInfo[i].i64UID));
            m_ApplyList[i].Btn_Remove.data = ApplyInfo[i].i64UID;
            // The remove button appears only for an officer-or-higher viewer and never on the
            // viewer's own row.
            m_ApplyList[i].Btn_Remove.transform.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID) && NrTSingleton<CUser>.Instance.UID != ApplyInfo[i].i64UID);
        }

        // Applying and cancelling are mutually exclusive, so only one of the two buttons is shown,
        // along with the matching condition text.
        bool IsUser = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyUser(NrTSingleton<CUser>.Instance.UID);
        m_Btn_Enter.transform.gameObject.SetActive(!IsUser);
        m_Btn_Cancel.transform.gameObject.SetActive(IsUser);

        if (IsUser)
            m_Label_ConditionInfo.text = ValtaNix.NTextManager.Instance.GetText("Interface", 1807);
        else
            m_Label_ConditionInfo.text = ValtaNix.NTextManager.Instance.GetText("Interface", 1792);
    }

    // 길드원 팀 참여 리스트.
    private void CreateGameObject()
    {
        int nApplyCnt = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyListCnt();
        int nMemebr = m_ApplyList.Count;

        // The sign of this difference picks the branch: zero relabels the rows in place, positive
        // clones new rows, and negative hides the surplus rows.
        int nApplyValue = nApplyCnt - nMemebr;

        List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> ApplyInfo = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyList();

        if (0 == nApplyValue) // 갯수가 동일 하면
        {
            for (int i = 0; i < nApplyCnt; ++i)
            {
                m_ApplyList[i].Label_Name.text = TKString.NEWString(ApplyInfo[i].szNickName);
                m_ApplyList[i].Trans_Root.gameObject.SetActive(true);
            }
        }
        else if (nApplyValue > 0) // 갯수가 크면
        {
            // j keeps counting past the existing rows so new clones take the following apply-list
            // entries; for example, with 3 rows and 5 applicants, rows 0 to 2 are relabelled and
            // clones "_3" and "_4" take entries 3 and 4.
            int j = 0;
            for (j = 0; j < nMemebr; ++j)
            {
                m_ApplyList[j].Label_Name.text = TKString.NEWString(ApplyInfo[j].szNickName);
            }

            for (int i = 0; i < nApplyValue; ++i)
            {
                tApplyInfo apply = new tApplyInfo();
                apply.Trans_Root = Instantiate(m_Trans_Apply) as Transform;
                apply.Trans_Root.name = string.Format("{0}_{1}", m_Trans_Apply.name, j + i);
                // Clones go under the template's parent, which keeps them inside the grid that
                // Reposition lays out.
                apply.Trans_Root.parent = m_Trans_Apply.parent;
                apply.Trans_Root.localScale = Vector3.one;
                apply.Trans_Root.localPosition = Vector3.zero;

                BindControl(apply.Trans_Root, ref apply.Label_Name, "Label_Name");
                apply.Label_Name.text = TKString.NEWString(ApplyInfo[j].szNickName);
                apply.Trans_Root.gameObject.SetActive(true);

                BindControl(apply.Trans_Root, ref apply.Btn_Remove, "Button_Remove");
                apply.Btn_Remove.data = ApplyInfo[j].i64UID;
                // The handler reads the UID from this button's data when it is clicked, so the
                // same handler serves every row.
                BindEvent(apply.Btn_Remove, OnClickMemberRemove);

                Transform Trans_Frame = apply.Trans_Root.FindChild("Sprite_Frame");
                BindControl(Trans_Frame, ref apply.Sprite_Port, "Sprite_Face");
                BindControl(Trans_Frame, ref apply.Trans_BossIcon, "Sprite_BossIcon");

                if (NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID) && NrTSingleton<CUser>.Instance.UID != ApplyInfo[j].i64UID)
                    apply.Btn_Remove.transform.gameObject.SetActive(true);
                else
                    apply.Btn_Remove.transform.gameObject.SetActive(false);

                m_ApplyList.Add(apply);
                ++j;
            }
        }
        else if (nApplyValue < 0) // 갯수가 적으면
        {
            for (int i = 0; i < nMemebr; ++i)
            {
                // Surplus rows are hidden but kept, so that a later growth can reuse them; for
                // example, with 5 rows and 2 applicants, rows 2 to 4 are hidden.
                if (nApplyCnt <= i)
                    m_ApplyList[i].Trans_Root.gameObject.SetActive(false);
                else
                {
                    m_ApplyList[i].Label_Name.text = TKString.NEWString(ApplyInfo[i].szNickName);
                    m_ApplyList[i].Trans_Root.gameObject.SetActive(true);
                }
            }
        }

        // Runs after every branch so the grid and the scroll view reflect the current set of
        // active rows.
        m_ScrollVeiw_Apply.ResetPosition();
        m_Grid_Apply.Reposition();
    }

    /// <summary>
    /// Download callback for SetUserPortrait; the user is identified from the request URL, and only
    /// successful textures are cached in PortraitManager.
    /// </summary>
    System.Collections.IEnumerator DownloadMemberListPortrait(WWW www, bool error)
    {
        long userID = GlobalFunc.GetUserIDFromURL(www.url);
        Texture texture = error ? null : www.texture;
        UpdateMemberListPortrait(userID, texture, error);
        if (!error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
        }

        yield break;
    }

    /// <summary>
    /// Finds the row by matching the UID in the apply list and using the same index in m_ApplyList;
    /// a UITexture is added on demand and the placeholder sprite is disabled.
    /// </summary>
    private void UpdateMemberListPortrait(long userID, Texture texture, bool error)
    {
        if (error) return;

        List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> ApplyInfo = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetApplyList();

        UITexture portraitTexture = null;

        for (int i = 0; i < ApplyInfo.Count; ++i)
        {
            if (ApplyInfo[i].i64UID == userID)
            {
                portraitTexture = m_ApplyList[i].Sprite_Port.GetComponent<UITexture>();
                if (portraitTexture == null) portraitTexture = m_ApplyList[i].Sprite_Port.gameObject.AddComponent<UITexture>();
                portraitTexture.mainTexture = texture;
                m_ApplyList[i].Sprite_Port.enabled = false;
            }
        }
    }

    //신청
    private void OnClickEnter()
    {
        // When the manager's IsApplyCheck fails, notice 284 is shown and no request is sent.
        if (!MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyCheck())
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("notify", 284), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
            return;
        }

        // 길드 대전 참여 추가요청.
        MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Send_GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ(NrTSingleton<CUser>.Instance.UID, (int)ePARTICIPATE_TYPE.PARTICIPATE);

        AudioManager.Instance.PlaySFX(UIObject, "ETC/UI_SFX_ALLIANCE_ENTER", false, AudioManager.ePlayType.OVERLAP);
    }

    //참가취소
    private void OnClickCancel()
    {
        // Cancelling sends the same request as applying, with REFUSE as the participation type;
        // the list updates on a later refresh.
        MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Send_GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ(NrTSingleton<CUser>.Instance.UID, (int)ePARTICIPATE_TYPE.REFUSE);
    }

    // 길드 대전 신청 리스트에꺼 삭제할 수 잇는 권한을 ㅢ해.
    private void OnClickMemberRemove()
    {
        // The UID comes from the clicked button's data, which was set when the row was created or
        // refreshed.
        long _uid = (long)UIButtonEx.current.data;

        // Removing another member uses the same REFUSE request as cancelling, but with that
        // member's UID.
        MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Send_GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ(_uid, (int)ePARTICIPATE_TYPE.REFUSE);
    }

    // 길드전 InfoDlg 오픈.
    private void OnClickHelp()
    {
        UIFormManager.Instance.OpenUIForm<Castle_GuildWarinfoDlg>("castle_guildwarinfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }
}
