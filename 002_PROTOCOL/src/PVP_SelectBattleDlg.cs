/*
 * PvP battle menu that titles itself with the player's character name. Ranking sends a ranking
 * request with general kind 1021 and stays open; free battle closes, requests page 1 of the room
 * list and opens the room list form. Party closes and opens the party invite form, back just
 * closes, and help opens the battle guide web view.
 */
using UnityEngine;
using PROTOCOL.GAME;

public class PVP_SelectBattleDlg : UIForm
{
    private UIButtonEx Btn_RankingBattle;
    private UIButtonEx Btn_FreeBattle;
    private UIButton Btn_Party;
    private UIButton Btn_Pre;
    private UIButton Btn_Help;
    private UILabel Label_Title;

    public override void BindUIControls()
    {
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_RankingBattle, "Sprite_L");
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_FreeBattle, "Sprite_R");
        BindControl<UIButton>(UIObject.transform, ref Btn_Party, "Button_Party");
        BindControl<UIButton>(UIObject.transform, ref Btn_Pre, "Button_Pre");
        BindControl<UIButton>(UIObject.transform, ref Btn_Help, "Help");

        Transform trans = UIObject.transform.FindChild("Win");
        BindControl<UILabel>(trans, ref Label_Title, "Label_Title");
    }

    public override void BindUIEvents()
    {
        BindEvent(Btn_RankingBattle, OnClickRankingBattle);
        BindEvent(Btn_FreeBattle, OnClickFreeBattle);
        BindEvent(Btn_Party, OnClickParty);
        BindEvent(Btn_Pre, OnClickPre);
        BindEvent(Btn_Help, OnClickHelp);
    }
    public override void Init()
    {
        SetLabelNickName(NrTSingleton<CUser>.Instance.CharName);
    }
    void SetLabelNickName(string NickName)
    {
        // NGUI color tags wrap only the name.
        Label_Title.text = string.Format("[cec820]{0:N0} [-]님의 게임", NickName);
    }

    void OnClickRankingBattle()
    {
        GS_PVP_RANKINGBATTLE_REQ packet = new GS_PVP_RANKINGBATTLE_REQ();
        packet.byCancel = 0;
        packet.byBattleType = 0;
        // Fixed kind, not a player choice.
        packet.SelectGeneral = 1021;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ, packet);
    }

    void OnClickFreeBattle()
    {
        // The form closes before the room list request and the opening of the list form.
        Close();

        GS_PVP_ROOMLIST_REQ packet = new GS_PVP_ROOMLIST_REQ();
        packet.i32CurPage = 1;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ROOMLIST_REQ, packet);
        UIFormManager.Instance.OpenUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2");
    }

    void OnClickPre()
    {
        Close();
    }

    void OnClickParty()
    {
        Close();
        UIFormManager.Instance.OpenUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2");
    }

    void OnClickHelp()
    {
        Debug.Log("OnClickHelp");

        WebNotice notice = new WebNotice();
        notice.OnOpenBattleGuideView();
    }
}
