/*
 * Shows a scrolling list of guild-battle results fetched from the server for one guild and base
 * time. BindUIControls finds the close button, the scroll view, the grid and a row template, and
 * OpenInitialize starts the grid empty with that template. Open(MyGuildID, BaseTime) shows the
 * form and sends the list request behind a loading spinner. OnComplete_Get_BattleResult_Data hides
 * the spinner and replaces the grid rows with the returned entries.
 */
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ScrollGrid;
using UnityEngine;

public class PVP_GuildBattle_BattleResultDlg : UIForm
{
  private UIButton Btn_Close;
  private UIScrollViewEx ScrollView_BattleResult;
  private ScrollGrid.CustomGrid Grid_BattleResult;
  private GameObject Grid_Root_BattleResult;

  public override void BindUIControls()
  {
    Transform transformNoRecursive1 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
    this.BindControl<UIButton>(transformNoRecursive1, ref this.Btn_Close, "CloseButton", 0);
    Transform transformNoRecursive2 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "GuildwarDetailDragPanel");
    this.ScrollView_BattleResult = transformNoRecursive2.GetComponent<UIScrollViewEx>();
    Transform transformNoRecursive3 = NkUtil.GetChildNoRecursive(transformNoRecursive2, "GuildwarDetail");
    this.Grid_BattleResult = transformNoRecursive3.GetComponent<ScrollGrid.CustomGrid>();
    this.Grid_Root_BattleResult = NkUtil.GetChildNoRecursive(transformNoRecursive3, "BtnGuildwarDetail").gameObject;
    // The template row gets its per-row component here and is deactivated, since it is passed to
    // the grid as the prototype in OpenInitialize.
    this.Grid_Root_BattleResult.AddComponent<CGF_PVP_GuildBattle_BattleResultDlg>();
    this.Grid_Root_BattleResult.SetActive(false);
  }

  public override void BindUIEvents()
  {
    this.BindEvent((Component) this.Btn_Close, new EventDelegate.Callback(this.OnClick_Close));
  }

  private void OnClick_Close()
  {
    this.Close();
  }

  public void Open(long MyGuildID, long BaseTime)
  {
    this.Open();
    // Writes both request arguments to the log at error level.
    NDebug.LogError("MyGuildID : {0} BaseTime : {1}", (object) MyGuildID, (object) BaseTime);
    this.Request_Get_BattleResult_Data(MyGuildID, BaseTime);
  }

  public override void OpenInitialize()
  {
    base.OpenInitialize();
    List<object> dataList = new List<object>();
    this.Grid_BattleResult.Init(dataList, this.Grid_Root_BattleResult);
  }

  private void Request_Get_BattleResult_Data(long MyGuildID, long BaseTime)
  {
    // The spinner stays up until OnComplete_Get_BattleResult_Data turns it off.
    GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
    GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_REQ body = new GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_REQ();
    body.i64GuildID = MyGuildID;
    body.i64BaseTime = BaseTime;
    PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_REQ, (object) body);
  }

  public void OnComplete_Get_BattleResult_Data(List<PVP_GUILDBATTLE_RESULT_BATTLE> list_BattleResult_Data)
  {
    GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
    // On an empty reply a system message is shown and the rows already in the grid are left as
    // they were.
    if (list_BattleResult_Data.Count <= 0)
    {
      GlobalFunc.SetSystemMessage("결과가 없습니다", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
    }
    else
    {
      List<object> objectList = new List<object>();
      for (int index = 0; index < list_BattleResult_Data.Count; ++index)
        objectList.Add((object) list_BattleResult_Data[index]);
      // Every current row is cleared, then the new rows are inserted at the count read after the
      // clear, so the grid holds only this reply in server order; for example, 5 old rows and 3
      // new ones give RemoveRange(0, 5), then an insert of the 3 entries.
      this.Grid_BattleResult.RemoveRange(0, this.Grid_BattleResult._dataManager._TotalDataCount);
      this.Grid_BattleResult.InsertRange(this.Grid_BattleResult._dataManager._TotalDataCount, objectList);
    }
  }
}
