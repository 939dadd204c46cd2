/*
 * Drives the client's ranking screens. Each of four lists (overall, battlefield, searched user,
 * friends) has a Get method that stores a page and a result callback and arms a small state
 * machine. Update then moves each machine on by sending a request packet or by checking cached
 * data. The OnReceived handlers store the server's answer and advance their machine, so a later
 * Update invokes the callback. All four flows share one page_request field. The class also keeps
 * the plunder ranking list, pages through it, and compares the player's plunder rank with the last
 * one saved in PlayerPrefs to open a rank-up or rank-down dialog.
 */
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankingManager : NrTSingleton<RankingManager>
{

    /// <summary>
    /// A single page value is shared by all four flows, so a Get call for one list overwrites the
    /// page that another pending flow will report. A value of zero makes the overall flow derive
    /// the page from the player's own rank.
    /// </summary>
    private int page_request;

    private string searchusername;

    /// <summary>
    /// Result callbacks. Each is invoked from Update when its flow reaches FINISH, after which that
    /// flow returns to NONE.
    /// </summary>
    private allranking_userrankinginfo_delegate allranking_userrankinginfo;

    private battlefieldranking_rankinginfo_delegate battlefieldranking_rankinginfo;

    private searchuser_userrankinginfo_delegate searchuser_userrankinginfo;

    private friendranking_rankinginfo_delegate friendranking_rankinginfo;

    private RankingManager.eState_AllRanking_UserRanking state_allranking_userranking;

    private RankingManager.eState_BattleFieldRanking state_battlefieldranking;

    private RankingManager.eState_SearchUserRanking state_searchuserranking;

    private RankingManager.eState_FriendRanking state_frinedranking;

    private AllRankingData allrankingdata = new AllRankingData();

    private BattleFieldRankingData battlefieldrankingdata = new BattleFieldRankingData();

    private SearchUserRankingData searchuserrankingdata = new SearchUserRankingData();

    private FriendRankingData friendrankingdata = new FriendRankingData();

    private PlunderRankingInfoData m_PlunderRankingData = new PlunderRankingInfoData();

    /// <summary>
    /// Key under which SetRankingPlayerPrefs stores the "UID_rank" text. The methods below repeat
    /// the same literal instead of using this constant.
    /// </summary>
    private const string RANKING_PLAYERPREFS_NAME = "MY_RANKING";

    private RankingManager()
    {
    }

    /// <summary>
    /// Returns all four flows to NONE and empties their cached results. The plunder ranking data is
    /// not cleared here.
    /// </summary>
    public void Clear()
    {
        this.page_request = 0;
        this.searchusername = string.Empty;
        this.allrankingdata.Clear();
        this.searchuserrankingdata.Clear();
        this.allranking_userrankinginfo = null;
        this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.NONE;
        this.state_searchuserranking = RankingManager.eState_SearchUserRanking.NONE;
        this.state_frinedranking = RankingManager.eState_FriendRanking.NONE;
        this.ClearBattleFieldRankingData();
        this.ClearFriendRankingData();
    }

    public void ClearBattleFieldRankingData()
    {
        this.battlefieldrankingdata.Clear();
        this.state_battlefieldranking = RankingManager.eState_BattleFieldRanking.NONE;
    }

    public void ClearFriendRankingData()
    {
        this.friendrankingdata.Clear();
        this.state_frinedranking = RankingManager.eState_FriendRanking.NONE;
    }

    public bool Initialize()
    {
        this.Clear();
        return true;
    }

    /// <summary>
    /// Returns the 1-based position of the user in the plunder ranking list. A user who is not in
    /// the list gets 0, because the index starts at -1 and is incremented once.
    /// </summary>
    public int GetRanking(long i64UID)
    {
        List<PLUNDER_RANGKING_INFO> plunderRankingInfoList = this.m_PlunderRankingData.GetPlunderRankingInfoList();
        int num = -1;
        for (int idx = 0; idx < plunderRankingInfoList.Count; ++idx)
        {
            if (plunderRankingInfoList[idx].i64UserID == i64UID)
            {
                num = idx;
                break;
            }
        }
        ++num;
        return num;
    }

    /// <summary>
    /// iRanking is 1-based. Zero, a negative value or a rank past the end of the list gives null.
    /// Example: with a list of 3, iRanking 3 returns index 2.
    /// </summary>
    public PLUNDER_RANGKING_INFO GetPlunderRankingInfo(int iRanking)
    {
        List<PLUNDER_RANGKING_INFO> plunderRankingInfoList = this.m_PlunderRankingData.GetPlunderRankingInfoList();
        if (plunderRankingInfoList.Count > 0 && iRanking > 0 && plunderRankingInfoList.Count >= iRanking)
            return plunderRankingInfoList[iRanking - 1];
        else
            return null;
    }

    /// <summary>
    /// Saves the player's UID together with the rank; for example, UID 1234 at rank 7 is saved as
    /// "1234_7". ChangeRankingCheck can then ignore a value saved by another account on the same
    /// device.
    /// </summary>
    public void SetRankingPlayerPrefs(int iRanking)
    {
        string str = string.Format("{0}_{1}", NrTSingleton<CUser>.Instance.UID, iRanking);
        PlayerPrefs.SetString("MY_RANKING", str);
    }

    public void ChangeRankingCheck()
    {
        string strRanking = PlayerPrefs.GetString("MY_RANKING");
        string[] strArray = strRanking.Split('_');
        int iRanking = 0;
        // When nothing is saved, iRanking stays 0. The iRanking != 0 test below then ends the
        // check before strArray[0] is parsed.
        if (!string.IsNullOrEmpty(strRanking))
            iRanking = int.Parse(strArray[1]);

        // The current rank comes from the plunder list, so it is 0 when the player is not in that
        // list, and then no dialog opens.
        int rankingInfo = NrTSingleton<RankingManager>.Instance.GetRanking(NrTSingleton<CUser>.Instance.UID);

        if (rankingInfo != 0 && iRanking != 0 && int.Parse(strArray[0]) == NrTSingleton<CUser>.Instance.UID)
            this.ChangeRankingCheck(iRanking, rankingInfo);
    }

    /// <summary>
    /// A smaller number is a better rank. Going from 5 to 3 opens the up dialog, going from 3 to 5
    /// opens the down dialog, and an unchanged rank opens nothing.
    /// </summary>
    private void ChangeRankingCheck(int iPreRanking, int iCurRanking)
    {
        RankingChangeDlg uiForm;
        if (iPreRanking > iCurRanking)
        {
            uiForm = UIFormManager.Instance.GetUIForm<RankingChangeDlg>(RankingChangeDlg.FORM_NAME_UP, "UI Root (2D)", TsLoadRequest.LoadType.None);
            uiForm.SetFormType(RankingChangeDlg.eFormType.FT_UP);
            uiForm.SetPreRank(iPreRanking);
            uiForm.SetCurRank(iCurRanking);
            uiForm.Open();
        }
        else if (iPreRanking < iCurRanking)
        {
            uiForm = UIFormManager.Instance.GetUIForm<RankingChangeDlg>(RankingChangeDlg.FORM_NAME_DOWN, "UI Root (2D)", TsLoadRequest.LoadType.None);
            uiForm.SetFormType(RankingChangeDlg.eFormType.FT_DOWN);
            uiForm.SetPreRank(iPreRanking);
            uiForm.SetCurRank(iCurRanking);
            uiForm.Open();
        }
    }

    /// <summary>
    /// Each call advances each of the four flows by at most one state. A cached answer is therefore
    /// reported no sooner than one call later, and a server answer only after the matching
    /// OnReceived handler has run. WAITING states do nothing; only the handlers move a flow out of
    /// them.
    /// </summary>
    public void Update()
    {
        switch (this.state_allranking_userranking)
        {
            // The overall flow shows the spinner here and hides it in FINISH. When the player's
            // rank and the total count are already known, it skips the count request.
            case RankingManager.eState_AllRanking_UserRanking.INITAILIZE:
                GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);

                if (this.allrankingdata.IsReadyUserRankingInfo())
                    this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.REQUEST_USERRANKING_INFO;
                else
                    this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.REQUEST_USERRANKING_NUM;
                break;
            case RankingManager.eState_AllRanking_UserRanking.REQUEST_USERRANKING_NUM:
                this.request_allranking_userranking_num();
                this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.WAITING_USERRANKING_NUM;
                break;
            case RankingManager.eState_AllRanking_UserRanking.WAITING_USERRANKING_NUM:
                break;
            case RankingManager.eState_AllRanking_UserRanking.REQUEST_USERRANKING_INFO:
                if (this.page_request == 0)
                {
                    int myranking = this.allrankingdata.GetMyRanking();
                    // A page of 0 means "the page that holds my rank". With a hypothetical 10 rows
                    // per page, rank 25 gives (24 / 10) + 1 = 3, rank 10 gives page 1, and an
                    // unknown rank (0) also gives page 1.
                    this.page_request = myranking != 0 ? (myranking - 1) / RankingDlg.RANKING_NUM_PER_PAGE + 1 : 1;
                }
                // A page that is already cached finishes without sending a new request.
                if (this.allrankingdata.IsAvailableUserRankingInfo(this.page_request))
                    this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.FINISH;
                else
                {
                    this.request_allranking_userranking(this.page_request);
                    this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.WAITING_USERRANKING_INFO;
                }
                break;
            case RankingManager.eState_AllRanking_UserRanking.WAITING_USERRANKING_INFO:
                break;
            case RankingManager.eState_AllRanking_UserRanking.FINISH:
                AllRanking_UserRankingInfo[] data = null;
                // The callback runs only when the page's rows are present. Either way, the machine
                // returns to NONE and the spinner is hidden.
                if (this.allrankingdata.GetUseRankingInfo(this.page_request, ref data))
                    this.allranking_userrankinginfo(this.allrankingdata.GetRankingNum(), this.page_request, data);
                this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.NONE;
                GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
                break;
        }
        switch (this.state_battlefieldranking)
        {
            case RankingManager.eState_BattleFieldRanking.INITIALIZE:
                // Battlefield, search and friend data are fetched whole, not page by page;
                // page_request is only handed back to the callback.
                if (this.battlefieldrankingdata.IsReadyRankingInfo())
                    this.state_battlefieldranking = RankingManager.eState_BattleFieldRanking.FINISH;
                else
                    this.state_battlefieldranking = RankingManager.eState_BattleFieldRanking.REQUEST;
                break;
            case RankingManager.eState_BattleFieldRanking.REQUEST:
                this.request_battlefieldranking();
                this.state_battlefieldranking = RankingManager.eState_BattleFieldRanking.WAITING;
                break;
            case RankingManager.eState_BattleFieldRanking.WAITING:
                break;
            case RankingManager.eState_BattleFieldRanking.FINISH:
                this.battlefieldranking_rankinginfo(this.battlefieldrankingdata.IsBattleFieldClosed(), this.page_request, this.battlefieldrankingdata.GetGroupKind(), this.battlefieldrankingdata.GetRankingInfo());
                this.state_battlefieldranking = RankingManager.eState_BattleFieldRanking.NONE;
                break;
        }
        switch (this.state_searchuserranking)
        {
            case RankingManager.eState_SearchUserRanking.INITIALIZE:
                if (this.searchuserrankingdata.IsReadyRankingInfo(this.searchusername))
                    this.state_searchuserranking = RankingManager.eState_SearchUserRanking.FINISH;
                else
                    this.state_searchuserranking = RankingManager.eState_SearchUserRanking.REQUEST;
                this.state_searchuserranking = RankingManager.eState_SearchUserRanking.REQUEST;
                break;
            case RankingManager.eState_SearchUserRanking.REQUEST:
                this.request_searchuserranking(this.searchusername);
                this.state_searchuserranking = RankingManager.eState_SearchUserRanking.WAITING;
                break;
            case RankingManager.eState_SearchUserRanking.WAITING:
                break;
            case RankingManager.eState_SearchUserRanking.FINISH:
                this.searchuser_userrankinginfo(this.page_request, this.searchuserrankingdata.GetRankingInfo());
                this.state_searchuserranking = RankingManager.eState_SearchUserRanking.NONE;
                break;
        }
        switch (this.state_frinedranking)
        {
            case RankingManager.eState_FriendRanking.INITIALIZE:
                if (this.friendrankingdata.IsReadyRankingInfo())
                    this.state_frinedranking = RankingManager.eState_FriendRanking.FINISH;
                else
                    this.state_frinedranking = RankingManager.eState_FriendRanking.REQUEST;
                break;
            case RankingManager.eState_FriendRanking.REQUEST:
                this.request_friendranking();
                this.state_frinedranking = RankingManager.eState_FriendRanking.WAITING;
                break;
            case RankingManager.eState_FriendRanking.WAITING:
                break;
            case RankingManager.eState_FriendRanking.FINISH:
                this.friendranking_rankinginfo(this.page_request, this.friendrankingdata.GetRankingInfo());
                this.state_frinedranking = RankingManager.eState_FriendRanking.NONE;
                break;
        }
    }

    public PlunderRankingInfoData GetPlunderRankingData()
    {
        return this.m_PlunderRankingData;
    }

    /// <summary>
    /// Only arms the overall flow; the request itself is sent by later Update calls. Calling again
    /// before FINISH replaces the callback and page of the pending request.
    /// </summary>
    public void AllRanking_UserRanking_Get(int page, allranking_userrankinginfo_delegate _allranking_userrankinginfo)
    {
        this.page_request = page;
        this.allranking_userrankinginfo = _allranking_userrankinginfo;
        this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.INITAILIZE;
    }

    public void BattleFieldRanking_Get(int page, battlefieldranking_rankinginfo_delegate _battlefieldranking_rankinginfo)
    {
        this.page_request = page;
        this.battlefieldranking_rankinginfo = _battlefieldranking_rankinginfo;
        this.state_battlefieldranking = RankingManager.eState_BattleFieldRanking.INITIALIZE;
    }

    /// <summary>
    /// A null name reuses the name stored in searchuserrankingdata. If that is also null or empty,
    /// the call returns without changing any state.
    /// </summary>
    public void SearchUserRanking_Get(string _searchusername, int page, searchuser_userrankinginfo_delegate _searchuser_userrankinginfo)
    {
        if (_searchusername == null)
            _searchusername = this.searchuserrankingdata.GetSearchUserName();
        if (_searchusername == null || string.Empty == _searchusername)
            return;
        this.searchusername = _searchusername;
        this.page_request = page;
        this.searchuser_userrankinginfo = _searchuser_userrankinginfo;
        this.state_searchuserranking = RankingManager.eState_SearchUserRanking.INITIALIZE;
    }

    public void FriendRanking_Get(int page, friendranking_rankinginfo_delegate _friendranking_rankinginfo)
    {
        this.page_request = page;
        this.friendranking_rankinginfo = _friendranking_rankinginfo;
        this.state_frinedranking = RankingManager.eState_FriendRanking.INITIALIZE;
    }

    /// <summary>
    /// Stores the player's rank and the total count, then moves straight to
    /// REQUEST_USERRANKING_INFO so the next Update can work out the page and ask for it.
    /// </summary>
    public void OnReceived_AllRanking_RankingInfo(int myranking, int rankingnum)
    {
        this.allrankingdata.SetRankingInfo(myranking, rankingnum);
        this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.REQUEST_USERRANKING_INFO;
    }

    /// <summary>
    /// FINISH reads the rows back by page_request. Rows stored under a different page number
    /// therefore lead to no callback.
    /// </summary>
    public void OnReceived_AllRanking_UserRanking(int page, int num, NkDeserializePacket kDeserializePacket)
    {
        this.allrankingdata.SetUserRankingInfo(page, num, kDeserializePacket);
        this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.FINISH;
    }

    public void OnReceived_BattleFieldRanking_Ranking(bool battlefield_closed, int groupkind, int num, NkDeserializePacket kDeserializePacket)
    {
        this.battlefieldrankingdata.SetRankingInfo(battlefield_closed, groupkind, num, kDeserializePacket);
        this.state_battlefieldranking = RankingManager.eState_BattleFieldRanking.FINISH;
    }

    public void OnReceived_SearchUserRanking(string _searchusername, int num, NkDeserializePacket kDeserializePacket)
    {
        this.searchuserrankingdata.SetRankingInfo(_searchusername, num, kDeserializePacket);
        this.state_searchuserranking = RankingManager.eState_SearchUserRanking.FINISH;
    }

    public void OnReceived_FriendRanking(int num, NkDeserializePacket kDeserializePacket)
    {
        this.friendrankingdata.SetRankingInfo(num, kDeserializePacket);
        this.state_frinedranking = RankingManager.eState_FriendRanking.FINISH;
    }

    private void request_allranking_userranking_num()
    {
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_INFO_REQ, new GS_RANKING_INFO_REQ());
    }

    private void request_allranking_userranking(int page)
    {
        GS_RANKING_REQ packet = new GS_RANKING_REQ();
        packet.page = page;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_REQ, packet);
    }

    private void request_battlefieldranking()
    {
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BATTLEFIELD_RANKING_REQ, new GS_BATTLEFIELD_RANKING_REQ());
    }

    private void request_searchuserranking(string name)
    {
        GS_RANKING_SEARCH_USER_REQ packet = new GS_RANKING_SEARCH_USER_REQ();
        // The stored search name is copied into the packet's character field by
        // TKString.StringChar.
        TKString.StringChar(name, ref packet.searchusername);
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_SEARCH_USER_REQ, packet);
    }

    private void request_friendranking()
    {
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIENDRANKING_REQ, new GS_FRIENDRANKING_REQ());
    }

    /// <summary>
    /// byChangeCheck is passed to the server as given. The spinner is shown here and is not hidden
    /// in this class.
    /// </summary>
    public void Send_GS_PLUNDER_RANKING_GET_REQ(byte byChangeCheck)
    {
        GS_PLUNDER_RANKING_GET_REQ packet = new GS_PLUNDER_RANKING_GET_REQ();
        packet.byChangeCheck = byChangeCheck;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_RANKING_GET_REQ, packet);
        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
    }

    /// <summary>
    /// Walks the whole list, counting pages from 1, and collects the rows of iCurPage. Example:
    /// with page size 10 and page 2, index 9 moves the counter to 2, indexes 10 to 19 are
    /// collected, index 19 moves the counter to 3, and index 20 ends the loop. A page of 0 or less
    /// returns an empty list, because the loop breaks at index 0.
    /// </summary>
    public List<PLUNDER_RANGKING_INFO> Plunder_RankingInfo_PageGet(int iCurPage, int iPageSize)
    {
        List<PLUNDER_RANGKING_INFO> rankingInfoList = this.GetPlunderRankingData().GetPlunderRankingInfoList();
        List<PLUNDER_RANGKING_INFO> data = new List<PLUNDER_RANGKING_INFO>();
        int num = 1;
        for (int index = 0; index < rankingInfoList.Count; ++index)
        {
            if (num == iCurPage)
                data.Add(rankingInfoList[index]);
            if (num > iCurPage)
                break;
            if (index + 1 >= iPageSize * num)
                ++num;
        }
        return data;
    }

    /// <summary>
    /// Drops the cached overall and search results and idles both flows, so the next Get for either
    /// one fetches from the server again. Battlefield and friend data are kept.
    /// </summary>
    public void AllRanking_Updated()
    {
        this.page_request = 0;
        this.allrankingdata.Clear();
        this.allranking_userrankinginfo = null;
        this.state_allranking_userranking = RankingManager.eState_AllRanking_UserRanking.NONE;
        this.searchuserrankingdata.Clear();
        this.state_searchuserranking = RankingManager.eState_SearchUserRanking.NONE;
    }

    /// <summary>
    /// Returns an empty string when the group table has no row for the grade. Otherwise it passes
    /// the localized text, the token "param" and the row's step value to ReplaceParam, which writes
    /// the result into str2.
    /// </summary>
    public string GetRankingName(int i32Plunder_Grade)
    {
        if (NrTSingleton<TableRankingGroupInfo>.Instance.Get(i32Plunder_Grade) == null)
            return string.Empty;
        string text_type = NrTSingleton<TableRankingGroupInfo>.Instance.Get(i32Plunder_Grade).text_type;
        string text_key = NrTSingleton<TableRankingGroupInfo>.Instance.Get(i32Plunder_Grade).text_key;
        string str1 = NrTSingleton<TableRankingGroupInfo>.Instance.Get(i32Plunder_Grade).step.ToString();
        string text1 = ValtaNix.NTextManager.Instance.GetText(text_type, text_key, string.Empty);
        string str2 = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str2, new object[]{ text1, "param", str1 });
        return str2;
    }

    /// <summary>
    /// The overall flow runs from NONE to INITAILIZE, then the count request and its wait (skipped
    /// when cached), then the page request and its wait (skipped when cached), then FINISH, and
    /// back to NONE.
    /// </summary>
    private enum eState_AllRanking_UserRanking
    {
        NONE,
        INITAILIZE,
        REQUEST_USERRANKING_NUM,
        WAITING_USERRANKING_NUM,
        REQUEST_USERRANKING_INFO,
        WAITING_USERRANKING_INFO,
        FINISH,
    }

    /// <summary>
    /// For battlefield and friend rankings, INITIALIZE goes to FINISH when data is cached and to
    /// REQUEST otherwise. REQUEST sends a packet and waits until the OnReceived handler sets
    /// FINISH.
    /// </summary>
    private enum eState_BattleFieldRanking
    {
        NONE,
        INITIALIZE,
        REQUEST,
        WAITING,
        FINISH,
    }

    private enum eState_FriendRanking
    {
        NONE,
        INITIALIZE,
        REQUEST,
        WAITING,
        FINISH,
    }

    private enum eState_SearchUserRanking
    {
        NONE,
        INITIALIZE,
        REQUEST,
        WAITING,
        FINISH,
    }
}
