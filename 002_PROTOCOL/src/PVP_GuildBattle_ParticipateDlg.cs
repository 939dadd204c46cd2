/*
 * Lists the members of the player's guild who joined the guild battle, ranked by MMR. Open shows
 * the form and sends a join-user list request for the current guild ID, or only shows a system
 * message when the player has no guild. Set_Data takes the returned entries and sorts them with
 * Sort_MMR, highest first. It writes 1-based ranks into them and replaces the grid rows.
 * Set_Label_ParticipateCnt fills the count label separately from the list.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ScrollGrid;
using UnityEngine;

public class PVP_GuildBattle_ParticipateDlg : UIForm
{
  private UIScrollViewEx ScrollView_Participate;
  private ScrollGrid.CustomGrid Grid_Participate;
  private GameObject Grid_Root_Participate;
  private UIButton Btn_OK;
  private UILabel Label_ParticipateCnt;

  public override void BindUIControls()
  {
    Transform transformNoRecursive1 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Join_Count");
    this.BindControl<UILabel>(transformNoRecursive1, ref this.Label_ParticipateCnt, "Label_Count", 0);
    Transform transformNoRecursive2 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
    this.BindControl<UIButton>(transformNoRecursive2, ref this.Btn_OK, "CloseButton", 0);
    Transform transformNoRecursive3 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "DragPanel");
    this.ScrollView_Participate = transformNoRecursive3.GetComponent<UIScrollViewEx>();
    Transform transformNoRecursive4 = NkUtil.GetChildNoRecursive(transformNoRecursive3, "GWParticipantGrid");
    this.Grid_Participate = transformNoRecursive4.gameObject.GetComponent<ScrollGrid.CustomGrid>();
    this.Grid_Root_Participate = NkUtil.GetChildNoRecursive(transformNoRecursive4, "PVP_GuildWar_ParticipantMember").gameObject;
    // The template row gets its per-row component and is hidden, because OpenInitialize passes it
    // to the grid as the prototype.
    this.Grid_Root_Participate.AddComponent<CGF_PVP_GuildBattle_ParticipateDlg>();
    this.Grid_Root_Participate.SetActive(false);
  }

  public override void BindUIEvents()
  {
    this.BindEvent((Component) this.Btn_OK, new EventDelegate.Callback(this.OnClick_Close));
  }

  public override void Open()
  {
    base.Open();
    this.Send_GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ();
  }

  public void Send_GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ()
  {
    long guildId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
    // A guild ID of zero or below is treated as having no guild, so no request is sent.
    if (guildId <= 0L)
    {
      GlobalFunc.SetSystemMessage("가입되어있는 동맹이 없습니다.", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
    }
    else
    {
      GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ body = new GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ();
      body.i64GuildID = guildId;
      PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ, (object) body);
    }
  }

  public void OnClick_Close()
  {
    this.Close();
  }

  public override void OpenInitialize()
  {
    base.OpenInitialize();
    List<object> dataList = new List<object>();
    this.Grid_Participate.Init(dataList, this.Grid_Root_Participate);
  }

  public void Set_Label_ParticipateCnt(int a_nParticipateCnt, int a_nGuildMemberCnt)
  {
    string text = NTextManager.Instance.GetText("interface", 1960);
    // Formats the label as the localized prefix, then "joined / members", e.g. 12 and 30 give
    // "<prefix> 12 / 30".
    this.Label_ParticipateCnt.text = string.Format("{0} {1} / {2}", (object) text, (object) a_nParticipateCnt, (object) a_nGuildMemberCnt);
  }

  public void Set_Data(List<PVP_GUILDBATTLE_JOINUSER_INFO> a_listData)
  {
    // An empty list shows a system message and leaves the existing rows in place.
    if (a_listData.Count <= 0)
    {
      GlobalFunc.SetSystemMessage("결과가 없습니다.", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
    }
    else
    {
      // The list passed in is sorted in place, so the caller's list is reordered too.
      a_listData.Sort(new Comparison<PVP_GUILDBATTLE_JOINUSER_INFO>(this.Sort_MMR));
      List<object> objectList = new List<object>();
      for (int index = 0; index < a_listData.Count; ++index)
      {
        // Writes a 1-based rank into each entry after sorting, so the top MMR entry gets 1; the
        // entries themselves are changed, not copies.
        a_listData[index].i32Index = index + 1;
        objectList.Add((object) a_listData[index]);
      }
      // Clears all rows, then inserts at the count read after the clear, so only this list remains
      // in the grid.
      this.Grid_Participate.RemoveRange(0, this.Grid_Participate._dataManager._TotalDataCount);
      this.Grid_Participate.InsertRange(this.Grid_Participate._dataManager._TotalDataCount, objectList);
    }
  }

  public int Sort_MMR(PVP_GUILDBATTLE_JOINUSER_INFO info1, PVP_GUILDBATTLE_JOINUSER_INFO info2)
  {
    // Orders entries by MMR from highest to lowest, for example 1500 before 1200; equal MMR
    // returns 0, and List.Sort is not stable, so tied entries may come out in any order.
    if ((int) info1.i32MMR > (int) info2.i32MMR)
      return -1;
    return (int) info1.i32MMR == (int) info2.i32MMR ? 0 : 1;
  }
}
