/*
 * Event handlers for quest UI, whose state is kept mostly in the QuestManager singleton. A quest
 * button's data string selects a quest: the quest is looked up, checked as enabled, and stored as
 * SelectedQuest before a battle-start dialog opens. Later handlers start the selected quest from
 * the Select*Kind values, advance the talk and scroll dialogs, or leave a quest battle through
 * BattleRoom. Public handlers read UIButton.current or UIButtonEx.current and pass its GameObject
 * to private overloads.
 */
using UnityEngine;
using ValtaNix;

using PROTOCOL;
using PROTOCOL.GAME;

using Teldetec.Framework.Stage;

public class UIEventQuest : MonoBehaviour
{
	void Awake(){}
	
	void Start () 
	{
	}
	
	void Update () 
	{}	

   public void OnClickClose()
   {
        GameObject sender = UIButton.current.gameObject;
        OnClickClose(sender);
   }   
   
	private void OnClickClose(GameObject sender)
	{
        // Outside the tutorial, the current selection is kept in PrevSelectedQuest and then
        // cleared. During the tutorial, the selection stays so the tutorial can continue; the
        // dialog closes either way.
        if(!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
            NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
        }            


		UIFormManager.Instance.CloseUIForm<QuestSelectDlg>(string.Empty);
	}
    
	
	
	public void OnClickQuestSkip()
	{
        // This flag stays set until OnClickQuestExit resets it.
        NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck = true;
	}
		
	public void OnClickQuestTalk()
	{
		QuestTalkDlg questTalk = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if(null != questTalk)
		{
			// The click is forwarded only while the talk dialog is loaded. The click sound plays
			// either way.
			questTalk.OnClick();
		}
        AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/sfx_quest_click", true,AudioManager.ePlayType.OVERLAP);        
	}
	
	private void OnClickQuestScroll(GameObject sender)
	{
		QuestScrollDlg questTalk = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		
		if(null != questTalk)
		{
			questTalk.OnClick();
		}
	}
	
	private void OnClickSelectGroup(GameObject sender)
	{
	}	
	
	private void OnClickQuestGroupSelect(GameObject sender)
	{
	}
	public void OnClickSelectQuest()
	{
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickSelectQuest(sender);
	}
	
	private void OnClickSelectQuest(GameObject sender)
	{
        // Button data must be a string of exactly two comma-separated parts: a quest index and a
        // group index. Any other part count returns silently, and non-string data makes the cast
        // below throw.
        UIButtonEx btnex = sender.GetComponent<UIButtonEx>();
        if(null == btnex)
            return;
		
        if(null == btnex.data)
            return;		
        
        string strText = (string)btnex.data;        
        
        string [] arrSplit = strText.Split(',');
        if(arrSplit.Length !=2)
            return;
        
        string strQuestIndex = arrSplit[0];
        // The first part is parsed three ways, into package kind, group kind and quest kind, which
        // together identify the quest.
        byte bykPackageKind = QuestManager.ParseQuestPackageKind(strQuestIndex);
        byte bykGroupKind = QuestManager.ParseQuestGroupKind(strQuestIndex);
        short iQuestKind = QuestManager.ParseQuestKind(strQuestIndex);
        
        Quest.Quest kQuest;
        kQuest = NrTSingleton<QuestManager>.Instance.GetQuest(bykPackageKind, bykGroupKind, iQuestKind);
        if(kQuest == null)
            return;
        
        // An existing but disabled quest shows text 622 and leaves SelectedQuest unchanged.
        bool bResult = NrTSingleton<QuestManager>.Instance.IsQuesetEnable(bykPackageKind, bykGroupKind, iQuestKind);
        if(bResult == false)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "622"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
            return;
        }
            
        // The selection is stored only after the quest has been found and checked as enabled.
        NrTSingleton<QuestManager>.Instance.SelectedQuest = strQuestIndex;
        
        if(NrTSingleton<QuestManager>.Instance.IsRTS_Campaign() == true)
        {
            PVP_QuestSelectBattleStartDlg quest = UIFormManager.Instance.GetUIForm<PVP_QuestSelectBattleStartDlg>("PvP_QuestSelect_BattleStart", "UI Root (2D)", TsLoadRequest.LoadType.None);
            // As in the other branch, this dialog is used only when it is loaded.
            if(null != quest)
            {
                // Here the group index is set before Open. In the non-campaign branch below, Open
                // runs first.
                quest.SetGroupIndex(arrSplit[1]);            
                quest.Open();
            }
        }
        else
        {
            QuestSelectBattleStartDlg quest = UIFormManager.Instance.GetUIForm<QuestSelectBattleStartDlg>("QuestSelect_BattleStart_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if(null != quest)
            {
                quest.Open();
                quest.SetGroupIndex(arrSplit[1]);
            }
        }
	}
    
    
	
	private void OnClickQuestSelectClose(GameObject sender)
	{		
	}
	
	private void OnClickBattleStart(GameObject sender)
	{
        // With no units in the territory, the quest arrow is hidden and turned off instead of
        // starting the quest.
        if(NrTSingleton<CTerritory>.Instance.GetTotalUnitCount() == 0)
        {
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "267")
            , GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
            
			NrTSingleton<QuestManager>.Instance.TutorialInfo.IsShowQuestArrow = false;
			NrTSingleton<QuestManager>.Instance.TutorialInfo.HideArrow();
			return;      
        }        
            
        
        // The quest comes from the Select*Kind values, not from the button. It must exist, because
        // its kinds are read without a null check.
        Quest.Quest kQuest = NrTSingleton<QuestManager>.Instance.GetQuest(NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind, NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind, NrTSingleton<QuestManager>.Instance.SelectQuestKind);
        NrTSingleton<QuestManager>.Instance.StratQuest(kQuest.PackageKind, kQuest.GroupKind, kQuest.Kind);
	}
	
    
	private void OnClickQuestBattleStartClose(GameObject sender)
	{
	   	UIFormManager.Instance.CloseUIForm<QuestSelectBattleStartDlg>(string.Empty);
	}
	
	
	
	
	
	public void OnClickSearchEnemy()
	{
        GameObject sender = UIButton.current.gameObject;
        OnClickSearchEnemy(sender);
	}
	
	private void OnClickSearchEnemy(GameObject sender)
	{	
        
        // The start voice plays on the current button's object, so it is heard on both paths.
        GameObject obj = UIButton.current.gameObject;
        AudioManager.Instance.PlayUI(obj, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);
        
		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true)
		{
			// During the tutorial, the selected quest starts directly and enemy search is skipped.
			byte bykPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
			byte bykGroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
			short QuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
	        NrTSingleton<QuestManager>.Instance.StratQuest(bykPackageKind, bykGroupKind, QuestKind);		
		}
		else
		{
	        NrTSingleton<SearchEnemy>.Instance.OnSearchEnemy(sender);	
		}
	}
	
	public void OnMovie_Finished()
	{
		// Starts enemy search with no sender object once the movie has finished.
		NrTSingleton<SearchEnemy>.Instance.OnSearchEnemy(null);
	}
	
	public void OnClickQuestExit()
	{
        // These resets happen before the exit checks, so the unit list is refreshed even when the
        // exit is refused below.
        NrTSingleton<BattleRoom>.Instance.SelectedKind = -1;
        
        AttackMainDlg uiAttack = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if(null != uiAttack)
        {
            uiAttack.InitUnitList();
        }
        
		// Any dropped resource or prisoner blocks the exit with text 343. This return also skips
		// the talk-dialog reset at the end of the method.
		if(0 < NrTSingleton<BattleRoom>.Instance.DropResourceCnt || 0 < NrTSingleton<BattleRoom>.Instance.DropPrisonerCnt)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "343")
			, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}

        NrTSingleton<BattleRoom>.Instance.SetMapUniq(0);
        NrTSingleton<BattleRoom>.Instance.DescriptionUnitList.Clear();
        
		//드랍한 유닛이 하나도 없고 전투가 시작중이 아니면 바로 나가기.
		if(!NrTSingleton<BattleRoom>.Instance.IsDropUnit 
			&& !NrTSingleton<BattleRoom>.Instance.IsBattleStarted())
		{
            NrTSingleton<BattleRoom>.Instance.IsQuest = false;
            BattleRoomViewer.IsQuest = false;
			NrTSingleton<QuestManager>.Instance.Completed();
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
		}
		else
		{
	        // Once a unit has been dropped or the battle has started, the user must confirm first.
	        // Confirming runs DeleFinishBattle, which ends the battle.
	        NrTSingleton<MessageBox>.Instance.SetMessage(
	                MessageBox.Type.MESSAGEBOX_TYPE1,      
	                DeleFinishBattle, null,
	                NTextManager.Instance.GetText("System", "19"),
	                NTextManager.Instance.GetText("System", "374"));
		}
				
        // Both the immediate exit and the confirm path clear the skip flag and reset the talk
        // character.
        NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck = false;
        QuestTalkDlg questTalk = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if(null != questTalk)
        {
            questTalk.ResetChar();
        }		
	}
    
    private void DeleFinishBattle(string userdata)
    {
        NrTSingleton<BattleRoom>.Instance.EndBattle();
    }
    
    public void OnClickNext()
    {
        QuestTalkDlg questTalk = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if(null != questTalk)
        {
             // One Next click advances both dialogs: the talk dialog through its flag, and the
             // scroll dialog through OnClick.
             questTalk.QuestTalkNextButtonCheck = true;
        }
        
        QuestScrollDlg questScroll = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if(null != questScroll)
        {
            questScroll.OnClick();
        }
        
        
        AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/sfx_quest_click", true,AudioManager.ePlayType.OVERLAP);        
    }
    
    public void OnClickPveAlone()
    {
    }
    
    public void OnClickPveTogether()
    {
    }    
    
    
    public void OnClickQuestSelect()
    {
        
    }
    
    public void OnClickQuestBattleStartClose()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickQuestBattleStartClose(sender);
    }
    
	public void OnClickQuestBattleStart()
	{
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickBattleStart(sender);
	}
    
    public void OnClickTutorialNext()
    {
        NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
    }    
    

}
