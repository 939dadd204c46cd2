/*
 * Builds the PvP room invite dialog. It has a list of candidate players, filled from one of four
 * tabs, and four fixed join slots that collect the nicknames to invite. Each tab handler clears
 * the list, then either fills it directly (guild members) or sends a request;
 * UpdateRecentBattlePlayer builds rows from the recent-battle answer. Every row is made by
 * AddInvitePartyInfo and kept in _invitepartyList under its row index. Clicking a row copies its
 * nickname into the first free join slot through AddInviteResever, Exclude empties a slot, and
 * Invite sends one GS_PVP_INVITE_REQ per filled slot plus one for the typed name. BindUIControls
 * must run before BindUIEvents, because the events read the join slots it creates.
 */
using System;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;

public class PVP_PartyInviteDlg : UIForm
{
    private const int MAX_GUILDMEMBERLIST = 120;
    /// <summary>
    /// Number of join slots; BindUIEvents and the invite and add loops all walk exactly this many
    /// JoinList entries, so Grid_NoUse needs a child for every slot.
    /// </summary>
    private const int MAX_JOIN_USERLIST = 4;
    /// <summary>
    /// Prefab under Interface/ that is instantiated for each list row; it is also the prefix of
    /// each row's object name.
    /// </summary>
    private const string UI_PREFAB_NAME = "InvitePartyList";

    private UIButtonEx Btn_Invite;
    private UIInput Input_Name;
    private UIButtonEx Btn_Close;
    private UIGrid Grid_InvitePartyList;

    private UIButtonEx Checkbox_AllUser;
    private UIButtonEx Checkbox_Guild;
    private UIButtonEx Checkbox_School;
    private UIButtonEx Checkbox_Vicinity;

    private UILabel Label_NoFriendGuide;

    private NEWGUILD_LIST_INFO[] guildlist = new NEWGUILD_LIST_INFO[MAX_GUILDMEMBERLIST];

    /// <summary>
    /// Controls of one join slot; an empty Label_Name text marks the slot as free.
    /// </summary>
    public class JoinInfo
    {
        public Transform Trans;
        public UILabel  Label_Name;
        public UISprite Sprite_Face;
        public UIButtonEx Btn_Exclude;
    }
    private JoinInfo[] JoinList = new JoinInfo[MAX_JOIN_USERLIST];

    /// <summary>
    /// Controls of one candidate row; IsOnline 1 means online, and any other value makes the row
    /// count as offline.
    /// </summary>
    public class InvitePartyInfo
    {
        public UIButtonEx Btn_Click;
        public UILabel Label_Name;
        public UISprite Sprite_Face;
        public UIButtonEx Button_Include;

        public UILabel Label_Name_Offline;
        public UISprite Sprite_Face_Offline;

        public UILabel Label_Name_Distance;

        public int IsOnline;
    }
    /// <summary>
    /// Rows keyed by the index passed to AddInvitePartyInfo, which also sets their vertical
    /// position; ClearAllInfo empties it.
    /// </summary>
    private Dictionary<int, InvitePartyInfo> _invitepartyList = new Dictionary<int, InvitePartyInfo>();

    #region INHERIT METHOD
    public override void BindUIControls()
    {
        BindControl(UIObject.transform, ref Btn_Invite, "Button_Invite");
        BindControl(UIObject.transform, ref Input_Name, "Input_Name");
        BindControl(UIObject.transform, ref Btn_Close, "Button_Close");
        BindControl(UIObject.transform, ref Grid_InvitePartyList, "Grid_InvitePartyList");

        BindControl(UIObject.transform, ref Label_NoFriendGuide, "Label_NoFriendGuide");

        Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
        BindControl(trans, ref Checkbox_AllUser, "Checkbox_AllUser");
        BindControl(trans, ref Checkbox_Guild, "Checkbox_Guild");
        BindControl(trans, ref Checkbox_School, "Checkbox_School");
        BindControl(trans, ref Checkbox_Vicinity, "Checkbox_Vicinity");

        Transform trans_joinlist = NkUtil.GetChildNoRecursive(UIObject.transform, "JoinList");
        Transform trans_joinarray = NkUtil.GetChildNoRecursive(trans_joinlist, "Grid_NoUse");
        // Each child of JoinList/Grid_NoUse becomes one join slot, in child order; the Exclude
        // button's data holds the slot index so OnClickExclude knows which slot to empty.
        for (int Index = 0; Index < trans_joinarray.childCount; ++Index)
        {
            Transform joinlist = trans_joinarray.GetChild(Index);
            if (joinlist == null)
            {
                NDebug.LogWarning("trans_joinarray == null");
            }
            JoinList[Index] = new JoinInfo();
            JoinList[Index].Trans = joinlist;
            BindControl(joinlist, ref JoinList[Index].Label_Name, "Label_Name");
            BindControl(joinlist, ref JoinList[Index].Btn_Exclude, "Button_Exclude");
            JoinList[Index].Btn_Exclude.data = Index;
            BindControl(joinlist, ref JoinList[Index].Sprite_Face, "Sprite_Face");

            JoinList[Index].Trans.gameObject.SetActive(true);
        }

        // Removes any rows already placed in the grid so it starts empty; Unity defers Destroy to
        // the end of the frame, so childCount and the child indices stay stable during the loop.
        int _childcount = Grid_InvitePartyList.transform.childCount;
        Transform trans_grid = Grid_InvitePartyList.transform;
        for (int Index = 0; Index < _childcount; Index++)
        {
            Transform o = trans_grid.GetChild(Index);

            if (null == o)
            {
                continue;
            }

            o.gameObject.SetActive(false);
            GameObject.DestroyObject(o.gameObject);
        }
    }
    public override void BindUIEvents()
    {
        BindEvent(Btn_Invite, OnClickInvite);
        BindEvent(Btn_Close, OnClickClose);
        BindEvent(Checkbox_AllUser, OnClick_AllUserTab);
        BindEvent(Checkbox_Guild, OnClick_GuildTab);
        BindEvent(Checkbox_School, OnClick_SchoolTab);
        BindEvent(Checkbox_Vicinity, OnClick_VicinityTab);

        // Stores the slot index as button data again, matching what BindUIControls set.
        for (int Index = 0; Index < MAX_JOIN_USERLIST; Index++)
        {
            BindEvent(JoinList[Index].Btn_Exclude, OnClickExclude);
            JoinList[Index].Btn_Exclude.data = Index;
        }
    }
    #endregion

    /// <summary>
    /// Sends an invite for each filled join slot and then for the typed name, using the current
    /// room ID and password with the local user as sender. Each slot is emptied after its invite is
    /// sent, so pressing Invite again does not repeat those invites.
    /// </summary>
    private void OnClickInvite()
    {
        for (int Index = 0; Index < MAX_JOIN_USERLIST; ++Index)
        {
            if (JoinList[Index].Label_Name.text != string.Empty)
            {   
                GS_PVP_INVITE_REQ Param = new GS_PVP_INVITE_REQ();

                Param.i32RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
                Param.i64SendUID = NrTSingleton<CUser>.Instance.UID;
                TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref Param.SendNick);
                // Only the text before the first space is sent as the nickname, so a slot holding
                // "Alpha Beta" invites "Alpha".
                string[] nickname = JoinList[Index].Label_Name.text.Split(' ');
                TKString.StringChar(nickname[0].ToString(), ref Param.RecvNick);
                TKString.StringChar(NrTSingleton<CPvproom>.Instance.PassWord, ref Param.Password);

                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_INVITE_REQ, Param);

                JoinList[Index].Label_Name.text = string.Empty;
            }
        }

        // The typed name is sent as is, without the space split, and only this path shows a system
        // message.
        if (Input_Name.value != string.Empty)
        {
            GS_PVP_INVITE_REQ Param = new GS_PVP_INVITE_REQ();
            Param.i32RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
            Param.i64SendUID = NrTSingleton<CUser>.Instance.UID;
            TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref Param.SendNick);
            TKString.StringChar(Input_Name.value, ref Param.RecvNick);
            TKString.StringChar(NrTSingleton<CPvproom>.Instance.PassWord, ref Param.Password);

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_INVITE_REQ, Param);

            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 247), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
        }
        
        // Cleared whether or not anything was sent.
        Input_Name.value = string.Empty; 
    }
    private void OnClickClose()
    {
        Close();
    }
    public override void Hide()
    {
        base.Hide();
    }
    public override void Show()
    {
        base.Show();
    }
    /// <summary>
    /// Empties the candidate list before the base open so a reopened dialog never shows rows from
    /// the last tab.
    /// </summary>
    public override void Open()
    {
        ClearAllInfo();
        base.Open();
    }
    /// <summary>
    /// 이름 입력 스트링.
    /// </summary>
    public string GetInputContent()
    {
        if (null == Input_Name)
        {
            return string.Empty;
        }
        return Input_Name.value;
    }
    /// <summary>
    /// 리스트에 파티원 추가하기(초대)
    /// </summary>
    public void AddInvitePartyInfo(int index, string name, int IsOnline, int distance)
    {
        // Instantiates one row prefab per call; returns without adding anything when the prefab
        // cannot be loaded or instantiated.
        string FindPath = string.Format("Interface/{0}", UI_PREFAB_NAME);

        UnityEngine.Object obj = Load_Non_Instantiate(FindPath, "UI Root (2D)");
        if (null == obj)
        {
            return;
        }

        GameObject _new = UnityEngine.Object.Instantiate(obj) as GameObject;
        if (null == _new)
        {
            return;
        }

        Vector3 tf = new Vector3();
        // Rows stack downward by index: with a cellHeight of 80, index 3 sits at y = -240.
        tf.y = -index * Grid_InvitePartyList.cellHeight;

        _new.transform.parent = Grid_InvitePartyList.transform;
        _new.transform.localScale = Grid_InvitePartyList.transform.localScale;
        _new.transform.localPosition = tf;

        // {1:D2} pads the index to two digits, giving names like InvitePartyList03, and the row
        // button is then looked up by that same name.
        _new.name = string.Format("{0}{1:D2}", UI_PREFAB_NAME, index);
        _new.SetActive(true);

        InvitePartyInfo _slot = new InvitePartyInfo();
        _slot.IsOnline = IsOnline;

        BindControl(_new.transform, ref _slot.Btn_Click, _new.name);
        BindControl(_new.transform, ref _slot.Label_Name, "Label_Name");
        BindControl(_new.transform, ref _slot.Sprite_Face, "Sprite_Face");

        BindControl(_new.transform, ref _slot.Button_Include, "Button_Include");

        Transform Trans_OffLine = NkUtil.GetChildNoRecursive(_new.transform, "OffLine");
        Transform Trans_Distance = NkUtil.GetChildNoRecursive(_new.transform, "Distance");
        BindControl(Trans_OffLine, ref _slot.Label_Name_Offline, "Label_Name");
        BindControl(Trans_OffLine, ref _slot.Sprite_Face_Offline, "Sprite_Face");

        BindControl(Trans_Distance, ref _slot.Label_Name_Distance, "Label_Distance");

        // The row click and the Include button both pass the nickname held in data to
        // OnClick_InviteResever.
        BindEvent(_slot.Btn_Click, OnClick_InviteResever);
        BindEvent(_slot.Button_Include, OnClick_InviteResever);
        _slot.Btn_Click.data = name;
        _slot.Button_Include.data = name;

        _slot.Label_Name.text = name;
        _slot.Label_Name_Offline.text = name;
        // Removing first keeps the Add below from throwing on a repeated index.
        if (_invitepartyList.ContainsKey(index) == true)
        {
            _invitepartyList.Remove(index);
        }

        // Only the value 1 hides the offline overlay; any other value shows it over the row.
        if (IsOnline == 1)
        {
            Trans_OffLine.gameObject.SetActive(false);
        }
        else
        {
            Trans_OffLine.gameObject.SetActive(true);
        }

        // -1 means no distance; UpdateRecentBattlePlayer and the guild tab both pass -1, so their
        // rows hide the distance label.
        if (distance == -1)
        {
            Trans_Distance.gameObject.SetActive(false);
        }
        else 
        {
            Trans_Distance.gameObject.SetActive(true);
            _slot.Label_Name_Distance.text = string.Format("{0} M)", distance);
        }

        _invitepartyList.Add(index, _slot);

        // Any added row hides the empty-list guide; ClearAllInfo shows it again.
        Label_NoFriendGuide.gameObject.SetActive(false);
    }
    /// <summary>
    /// Forgets all rows, schedules their objects for destruction and shows the empty-list guide;
    /// each tab handler and UpdateRecentBattlePlayer call it first.
    /// </summary>
    public void ClearAllInfo()
    {
        _invitepartyList.Clear();

        Transform trans = Grid_InvitePartyList.transform;
        for (int Index = 0; Index < Grid_InvitePartyList.transform.childCount; Index++)
        {
            Transform o = trans.GetChild(Index);

            if (null == o)
            {
                continue;
            }

            o.gameObject.SetActive(false);
            GameObject.DestroyObject(o.gameObject);
        }
        Label_NoFriendGuide.gameObject.SetActive(true);
    }

    /// <summary>
    /// Puts a nickname in the first empty join slot. The name is refused when a slot already holds
    /// it or when the list shows it as an offline row; with all four slots full it is dropped with
    /// no message.
    /// </summary>
    private void AddInviteResever(string invite_nickname)
    {
        for (int Index = 0; Index < MAX_JOIN_USERLIST; Index++)
        {
            if (JoinList[Index].Label_Name.text.Equals(invite_nickname))
            {
                NDebug.LogWarning("AddInviteResever 이미 추가된 유저 = " + invite_nickname);
                return;
            }
        }

        // Offline players cannot be queued; online rows with the same name pass this check.
        foreach (InvitePartyInfo iter in _invitepartyList.Values)
        {
            if (iter.IsOnline != 1)
            {
                if (iter.Label_Name.text.Equals(invite_nickname) == true)
                {
                    return;
                }
            }
        }

        for (int Index = 0; Index < MAX_JOIN_USERLIST; Index++)
        {
            if (JoinList[Index].Label_Name.text == string.Empty)
            {
                JoinList[Index].Label_Name.text = invite_nickname;
                return;
            }
        }
    }
    /// <summary>
    /// Reads the slot index stored in the pressed button's data and frees that slot; the list rows
    /// are not touched.
    /// </summary>
    private void OnClickExclude()
    {
        GameObject go = UIButtonEx.current.gameObject;
        UIButtonEx button = go.GetComponent<UIButtonEx>();
        int index = (int)button.data;
        JoinList[index].Label_Name.text = string.Empty;
        NDebug.LogWarning("OnClickExclude");
    }
    /// <summary>
    /// The button's data is the nickname set in AddInvitePartyInfo.
    /// </summary>
    private void OnClick_InviteResever()
    {
        GameObject go = UIButtonEx.current.gameObject;
        UIButtonEx button = go.GetComponent<UIButtonEx>();
        string text = (string)button.data;
        AddInviteResever(text);
        NDebug.LogWarning("OnClick_InviteResever NickName = " + text);
    }
    /// <summary>
    /// Rebuilds the list from the first ten entries of the answer in two passes, online players
    /// first and then offline ones, skipping empty nicknames. The shared index starts at 1 and
    /// keeps counting across both passes: with three online and two offline players, the online
    /// rows get 1 to 3 and the offline rows 4 and 5. Entries whose IsOnline is neither 0 nor 1 are
    /// in neither pass.
    /// </summary>
    public void UpdateRecentBattlePlayer(GS_RECENT_BATTLE_USERLIST_ONLINE_ACK ack)
    {
        int index = 1;
        ClearAllInfo();

        for (int Index = 0; Index < 10; ++Index)
        {
            if (string.Empty != TKString.NEWString(ack.NickName[Index].NickName))
            {
                if (ack.IsOnline[Index] == 1)
                {
                    AddInvitePartyInfo(index, TKString.NEWString(ack.NickName[Index].NickName), ack.IsOnline[Index], -1);
                    index++;
                }
            }
        }
        for (int Index = 0; Index < 10; ++Index)
        {
            if (string.Empty != TKString.NEWString(ack.NickName[Index].NickName))
            {
                if (ack.IsOnline[Index] == 0)
                {
                    AddInvitePartyInfo(index, TKString.NEWString(ack.NickName[Index].NickName), ack.IsOnline[Index], -1);
                    index++;
                }
            }
        }

        Grid_InvitePartyList.Reposition();
    }

    /// <summary>
    /// Clears the list and sends the recent-battle nicknames from MainFramework, one per request
    /// slot, leaving null entries unset; UpdateRecentBattlePlayer builds rows from the matching ACK
    /// type.
    /// </summary>
    private void OnClick_AllUserTab()
    {
        ClearAllInfo();

        NDebug.LogWarning("OnClick_AllUserTab");
        //플레이 했던 사람 검색하기
        GameObject obj = GameObject.Find("@MainFrameWork");
        MainFramework obj1 = obj.GetComponent<MainFramework>();
        string[] nicknamearray = new string[10];
        for (int index = 0; index < (int)SFUserStatus.NET_MAX_ON_OFF_BATTLELIST_CNT; ++index)
        {
            nicknamearray[index] = string.Empty;
        }
        nicknamearray = obj1.GetRecentBattlePlayUsers();

        GS_RECENT_BATTLE_USERLIST_ONLINE_REQ param = new GS_RECENT_BATTLE_USERLIST_ONLINE_REQ();
        for (int i = 0; i < (int)SFUserStatus.NET_MAX_ON_OFF_BATTLELIST_CNT; ++i)
        {
            if(nicknamearray[i] != null)
                TKString.StringChar(nicknamearray[i], ref param.NickName[i].NickName);
        }

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RECENT_BATTLE_USERLIST_ONLINE_REQ, param);
    }
    /// <summary>
    /// Lists each guild member except the one whose name equals the local character's, all marked
    /// online with no distance and numbered from 1 in guild order.
    /// </summary>
    private void OnClick_GuildTab()
    {
        ClearAllInfo();
        // 리스트 돌면서,
        NDebug.LogWarning("OnClick_GuildTab");

        int num = 1;
        for (int index = 0; index < NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); ++index)
        {
            NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(index);

            if (member.GetCharName() != NrTSingleton<CUser>.Instance.CharName)
            {
                AddInvitePartyInfo(num, member.GetCharName(), 1, -1);
                num++;

                NDebug.LogWarning("member nickname = " + member.GetCharName());
            }
        }

        Grid_InvitePartyList.Reposition();
    }
    /// <summary>
    /// Only clears the list; no rows are added for this tab.
    /// </summary>
    private void OnClick_SchoolTab()
    {
        ClearAllInfo();
        NDebug.LogWarning("OnClick_SchoolTab");
    }
    /// <summary>
    /// Asks for the GPS position, then stops with a system message if the stored latitude is
    /// exactly 0.0. Otherwise it sends the nearby-users request, with no fields of the request set
    /// here.
    /// </summary>
    private void OnClick_VicinityTab()
    {
        ClearAllInfo();
        GlobalFunc.CallGPSPosition();
        if (NrTSingleton<CUser>.Instance.Latitude == 0.0)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("notify", 262), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
            return;
        }

        GS_GPS_NEAR_USERLIST_REQ param = new GS_GPS_NEAR_USERLIST_REQ();

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GPS_NEAR_USERLIST_REQ, param);

        NDebug.LogWarning("OnClick_VicinityTab");
    }
}
