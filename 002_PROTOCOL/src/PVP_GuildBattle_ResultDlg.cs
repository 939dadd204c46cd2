/*
 * Shows the final result of a guild battle between two guilds. It shows the victory or defeat
 * visuals for the player's own guild, and lists per-user results in a scrolling grid.
 * BindUIControls pairs each result banner with its matching background in a small nested holder,
 * one holder for victory and one for defeat. Set_Data picks the winning guild with
 * Get_WinGuild_Index. Set_Active_Win then switches the two holders against each other, and the
 * grid rows are replaced with the user entries. If no winner can be decided, only a system message
 * is shown.
 */
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL.COMMON;
using ScrollGrid;
using UnityEngine;

public class PVP_GuildBattle_ResultDlg : UIForm
{
  private PVP_GuildBattle_ResultDlg.PVP_GuildBattle_Guild_Result_UI m_Guild_Result_WinUI;
  private PVP_GuildBattle_ResultDlg.PVP_GuildBattle_Guild_Result_UI m_Guild_Result_LoseUI;
  private UIButton Btn_OK;
  private UIScrollViewEx ScrollView_BattleResult;
  private ScrollGrid.CustomGrid Grid_BattleResult;
  private GameObject Grid_Root_BattleResult;

  public override void BindUIControls()
  {
    Transform transformNoRecursive1 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "BattleResult");
    Transform transformNoRecursive2 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "BG");
    PVP_GuildBattle_ResultDlg.PVP_GuildBattle_Guild_Result_UI guildResultUi1 = new PVP_GuildBattle_ResultDlg.PVP_GuildBattle_Guild_Result_UI();
    guildResultUi1.Trans_Result = NkUtil.GetChildNoRecursive(transformNoRecursive1, "Victory");
    guildResultUi1.Trans_BG = NkUtil.GetChildNoRecursive(transformNoRecursive2, "BG_Victory");
    this.m_Guild_Result_WinUI = guildResultUi1;
    PVP_GuildBattle_ResultDlg.PVP_GuildBattle_Guild_Result_UI guildResultUi2 = new PVP_GuildBattle_ResultDlg.PVP_GuildBattle_Guild_Result_UI();
    guildResultUi2.Trans_Result = NkUtil.GetChildNoRecursive(transformNoRecursive1, "Defeat");
    guildResultUi2.Trans_BG = NkUtil.GetChildNoRecursive(transformNoRecursive2, "BG_Defeat");
    this.m_Guild_Result_LoseUI = guildResultUi2;
    Transform transformNoRecursive3 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Button_OK");
    this.BindControl<UIButton>(transformNoRecursive3, ref this.Btn_OK, "Sprite_BtnBg", 0);
    Transform transformNoRecursive4 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "DragPanel");
    this.ScrollView_BattleResult = transformNoRecursive4.GetComponent<UIScrollViewEx>();
    Transform transformNoRecursive5 = NkUtil.GetChildNoRecursive(transformNoRecursive4, "GWBattleResultGrid");
    this.Grid_BattleResult = transformNoRecursive5.gameObject.GetComponent<ScrollGrid.CustomGrid>();
    this.Grid_Root_BattleResult = NkUtil.GetChildNoRecursive(transformNoRecursive5, "GWBattleResultMember").gameObject;
    // The template row gets its per-row component and is hidden, because OpenInitialize passes it
    // to the grid as the prototype.
    this.Grid_Root_BattleResult.AddComponent<CGF_PVP_GuildBattle_ResultDlg>();
    this.Grid_Root_BattleResult.SetActive(false);
  }

  public override void OpenInitialize()
  {
    base.OpenInitialize();
    List<object> dataList = new List<object>();
    this.Grid_BattleResult.Init(dataList, this.Grid_Root_BattleResult);
  }

  public override void BindUIEvents()
  {
    this.BindEvent((Component) this.Btn_OK, new EventDelegate.Callback(this.OnClick_Close));
  }

  public override void Open()
  {
    base.Open();
  }

  public void OnClick_Close()
  {
    this.Close();
  }

  public void Set_Data(PVP_GUILDBATTLE_RESULT_INFO[] a_ResultInfo, List<PVP_GUILDBATTLE_RESULT_USER_INFO> a_listData)
  {
    int resultGuildIndex = this.Get_WinGuild_Index(a_ResultInfo);
    // A negative index means the tie-breaks in Get_WinGuild_Index all failed; the banners and grid
    // are then left untouched.
    if (resultGuildIndex < 0)
    {
      GlobalFunc.SetSystemMessage("결과를 알 수 없습니다", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
    }
    else
    {
      // Victory shows only when the player's guild ID equals the winner's; a player in neither
      // guild sees defeat.
      this.Set_Active_Win(NrTSingleton<NewGuildManager>.Instance.GetGuildID() == a_ResultInfo[resultGuildIndex].i64GuildID);
      List<object> objectList = new List<object>();
      for (int index = 0; index < a_listData.Count; ++index)
        objectList.Add((object) a_listData[index]);
      // Clears all rows, then inserts at the count read after the clear, so only this battle's
      // user entries remain.
      this.Grid_BattleResult.RemoveRange(0, this.Grid_BattleResult._dataManager._TotalDataCount);
      this.Grid_BattleResult.InsertRange(this.Grid_BattleResult._dataManager._TotalDataCount, objectList);
    }
  }

  private void Set_Active_Win(bool IsWin)
  {
    this.m_Guild_Result_WinUI.Set_Active(IsWin);
    // Exactly one of the two holders is active after this call, so victory and defeat never show
    // together.
    this.m_Guild_Result_LoseUI.Set_Active(!IsWin);
  }

  private int Get_WinGuild_Index(PVP_GUILDBATTLE_RESULT_INFO[] a_ResultInfo)
  {
    // Requires at least two entries and compares only indexes 0 and 1. More total wins decides
    // first, e.g. 3 against 2 returns 0.
    if ((int) a_ResultInfo[0].i32TotalWinCount > (int) a_ResultInfo[1].i32TotalWinCount)
      return 0;
    if ((int) a_ResultInfo[0].i32TotalWinCount < (int) a_ResultInfo[1].i32TotalWinCount)
      return 1;
    // On equal wins, the larger total guild LP change decides, e.g. 40 against 25 returns 0.
    if ((int) a_ResultInfo[0].i32TotalUpdateGuildLP > (int) a_ResultInfo[1].i32TotalUpdateGuildLP)
      return 0;
    if ((int) a_ResultInfo[0].i32TotalUpdateGuildLP < (int) a_ResultInfo[1].i32TotalUpdateGuildLP)
      return 1;
    // If wins and LP are both equal, whichever guild the player belongs to is returned, which
    // makes Set_Data show victory. A player with no guild, or in neither guild, gets -1.
    long guildId = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
    if (guildId > 0L)
    {
      if (guildId == a_ResultInfo[0].i64GuildID)
        return 0;
      if (guildId == a_ResultInfo[1].i64GuildID)
        return 1;
    }
    return -1;
  }

  /// <summary>
  /// Holds a result banner and its background so both are switched on or off together.
  /// </summary>
  private class PVP_GuildBattle_Guild_Result_UI
  {
    public Transform Trans_Result;
    public Transform Trans_BG;

    public void Set_Active(bool isActive)
    {
      this.Trans_Result.gameObject.SetActive(isActive);
      this.Trans_BG.gameObject.SetActive(isActive);
    }
  }
}
