/*
 * Shows the quest currently selected in QuestManager before a battle: its title, chapter number,
 * start and goal texts, a portrait, and the cash, exploit and general rewards. All controls and
 * their events are bound in SetControl, because BindUIControls and BindUIEvents are empty. Open
 * reads the selection from the SelectedQuest string, while the start button uses the separate
 * SelectQuest kind fields. SetGroupIndex has to run before Open for the chapter label to reflect
 * it.
 */
using System;
using UnityEngine;

public class PVP_QuestSelectBattleStartDlg : UIForm
{
    public UILabel Label_ExlpoitNumber;
    public UILabel Label_CashNumber;
    public UIButtonEx Btn_BattleStartButton;
    private UILabel Label_BattleStart;
    public UILabel Label_Title;
    public UILabel Label_Group;
    public UILabel Label_Contents;
    public UILabel Label_Mission;
    public UISprite Sprite_Face;

    public UISprite Sprite_RewardGeneral;
    public UILabel Label_RewardGeneral;
    private Transform trans_Event;

    /// <summary>
    /// Zero-based chapter index set by SetGroupIndex and shown plus one.
    /// </summary>
    private int groupIndex;
    /// <summary>
    /// Reused buffer for the portrait path; Open resets its Length before each use.
    /// </summary>
    private System.Text.StringBuilder _sbTemp = new System.Text.StringBuilder();

    #region INHERIT METHOD
    public override void BindUIControls() { }
    public override void BindUIEvents() { }
    #endregion
    public override void Init()
    {
    }
    public override void SetControl()
    {
        Transform rice = NkUtil.GetChildNoRecursive(UIObject.transform, "01.Rice");//Exploit
        BindControl(rice, ref Label_ExlpoitNumber, "Label_RiceNumber");

        Transform cash = NkUtil.GetChildNoRecursive(UIObject.transform, "03.Cash");
        BindControl(cash, ref Label_CashNumber, "Label_CashNumber");

        Transform battlestartbutton = NkUtil.GetChildNoRecursive(UIObject.transform, "BattleStartButton");
        BindControl(battlestartbutton, ref Btn_BattleStartButton, "BattleStartButton");
        BindEvent(Btn_BattleStartButton, OnClickStartBattle);
        BindControl(battlestartbutton, ref Label_BattleStart, "Label_BattleStart");

        Transform title = NkUtil.GetChildNoRecursive(UIObject.transform, "Title");
        BindControl(title, ref Label_Title, "20Label_Group2");
        BindControl(title, ref Label_Group, "20Label_Group2Category");

        Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        UIButton button = null;
        BindControl(win, ref button, "CloseButton");
        // The window's close button calls Close directly.
        BindEvent(button, Close);

        Transform contents = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents");
        BindControl(contents, ref Label_Contents, "Label_Contents");
        Transform face = NkUtil.GetChildNoRecursive(contents, "Sprite_Port");
        BindControl(face, ref Sprite_Face, "Sprite_Port");

        trans_Event = NkUtil.GetChildNoRecursive(contents, "Event");
        BindControl(trans_Event, ref Sprite_RewardGeneral, "Sprite_Pic");
        BindControl(trans_Event, ref Label_RewardGeneral, "Label_UnitName");

        Transform mission = NkUtil.GetChildNoRecursive(UIObject.transform, "Mission");
        BindControl(mission, ref Label_Mission, "Label_Mission");
    }
    public override void Update() { }
    public override void Open()
    {
        base.Open();

        // 퀘스트 정보 입력
        // - 1.임무사항(Label_Contents : 퀘스트 시작 목적 문장)
        // - 2.미션사항(Label_Mission : 퀘스트 목표 문장)
        // - 제목입력
        // - 스프라이트

        string questkind = NrTSingleton<QuestManager>.Instance.SelectedQuest;
        // The selected quest string is split into package, group and kind; if no quest matches,
        // Open stops and the labels keep their previous text.
        byte _Package = QuestManager.ParseQuestPackageKind(questkind);
        byte _Group = QuestManager.ParseQuestGroupKind(questkind);
        Int16 _Kind = QuestManager.ParseQuestKind(questkind);
        Quest.Quest _Quest = NrTSingleton<QuestManager>.Instance.GetQuest(_Package, _Group, _Kind);
        if (_Quest == null)
            return;

        string title = _Quest.GetTitle();
        Label_Title.text = title;

        Label_Contents.text = _Quest.GetMissionText(_Package, _Group, _Kind, true);
        Label_Mission.text = _Quest.GetMissionText(_Package, _Group, _Kind, false);

        // 스프라이트
        _sbTemp.Length = 0;
        // The face name names both the atlas asset under ArtResources/UI/QuestPortrait and the
        // sprite inside it; if the asset has no UIAtlas, the portrait is left unchanged.
        _sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/{0}", _Quest.GetFaceName(_Package, _Group, _Kind));
        GameObject go = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString());
        if (null != go)
        { 
            UIAtlas ua = go.GetComponent<UIAtlas>();
            if (ua != null)
            {
                Sprite_Face.atlas = ua;
                Sprite_Face.spriteName = _Quest.GetFaceName(_Package, _Group, _Kind);
            }
           
        }

        // A groupIndex of 2 shows as "3장"; a failed parse in SetGroupIndex leaves 0, which shows
        // as "1장".
        Label_Group.text = string.Format("{0}장", groupIndex + 1);

        int cashValue = 0;
        int pvpValue = 0;
        string generalCode = string.Empty;
        // Rewards are totaled only for an incomplete quest; a completed one shows 0 cash and 0
        // exploit and hides the general.
        if (_Quest.IsComplete() == false)
        {                    
            foreach (Quest.QuestReward _Reward in _Quest.FindReward(Quest.QuestReward.QUESTREWARD.CASH))
            {
                // Param1 is parsed with int.Parse, which throws on non-numeric text; two cash
                // rewards of 100 and 250 show as 350.
                cashValue += int.Parse(_Reward.Param1);
            }
            foreach (Quest.QuestReward _Reward in _Quest.FindReward(Quest.QuestReward.QUESTREWARD.EXPLOIT))
            {
                pvpValue += int.Parse(_Reward.Param1);
            }                    
            foreach (Quest.QuestReward _Reward in _Quest.FindReward(Quest.QuestReward.QUESTREWARD.UNIT))
            {
                // With several unit rewards, the last one's code wins.
                generalCode = _Reward.Param1;
            }                        
        }
        if (string.IsNullOrEmpty(generalCode) == true)        
        {
            trans_Event.gameObject.SetActive(false);
        }
        else
        {
            trans_Event.gameObject.SetActive(true);

            // The sprite name is built from the unit code, so code X gives Pot_X_attackMain; the
            // label shows the name from the RTS unit table entry for that code.
            Sprite_RewardGeneral.spriteName = string.Format("Pot_{0}_attackMain", generalCode);
            int rewardGeneralKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(generalCode, BaseTable.NrUnitInfoType.RTS);
            BaseTable.NrUnitInfo u1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(rewardGeneralKind, BaseTable.NrUnitInfoType.RTS);

            Label_RewardGeneral.text = u1.Name;
        }
        
        // N0 adds group separators and no decimals, so 12345 shows as 12,345 in cultures that use
        // commas; the trailing [-] is NGUI's tag that ends a color.
        Label_CashNumber.text = string.Format("{0:N0}[-]", cashValue);
        Label_ExlpoitNumber.text = string.Format("{0:N0}[-]", pvpValue);
        Label_BattleStart.text = ValtaNix.NTextManager.Instance.GetText("Interface", "186");
    }
    public override void Close()
    {
        base.Close();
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
    /// Parses the chapter index from text; on failure TryParse leaves groupIndex at 0.
    /// </summary>
    public void SetGroupIndex(string strGroupIndex)
    {
        bool success = int.TryParse(strGroupIndex, out groupIndex);
    }

    /// <summary>
    /// Starts the quest named by QuestManager's SelectQuest kind fields, not by the SelectedQuest
    /// string that Open displayed.
    /// </summary>
    private void OnClickStartBattle()
    {
        Quest.Quest _Quest = NrTSingleton<QuestManager>.Instance.GetQuest(NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind, NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind, NrTSingleton<QuestManager>.Instance.SelectQuestKind);
        NrTSingleton<QuestManager>.Instance.StratQuest(_Quest.PackageKind, _Quest.GroupKind, _Quest.Kind);       
    }

    /// <summary>
    /// Asks the server to complete the cooldown of the quest chosen by the SelectQuest kind fields.
    /// </summary>
    private void on_quest_cooltime_complete_yes(string userdata)
    {
        PROTOCOL.GAME.GS_QUEST_COOLTIME_COMPLETE_REQ req = new PROTOCOL.GAME.GS_QUEST_COOLTIME_COMPLETE_REQ();
        req.QuestPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
        req.QuestGroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
        req.QuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_COOLTIME_COMPLETE_REQ, req);
    }
}
