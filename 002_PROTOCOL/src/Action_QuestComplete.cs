/*
 * Parses QuestKind into package, group and quest kind with QuestManager helpers, and sends a
 * completion request from Execute. Execute then returns false at once, and IsNext lets the trigger
 * continue.
 */
using UnityEngine;

public class Action_QuestComplete : EventTriggerSystem.Action
{
    public string QuestKind = string.Empty;
    public Action_QuestComplete()
    {
	    
    }

    public override void Init()
    {
    }
	
	public override bool Execute()
	{
		byte PackageKind = QuestManager.ParseQuestPackageKind(QuestKind);
		byte GroupKind = QuestManager.ParseQuestGroupKind(QuestKind);
		short QuestKind_ = QuestManager.ParseQuestKind(QuestKind);
		NrTSingleton<QuestManager>.Instance.SendComplete(PackageKind, GroupKind, QuestKind_);
		return false;
	}
	
	public override bool IsNext()
	{
		return true;
	}

    public override string GetComment()
    {
		return string.Format("{0} 퀘스트를 완료 시킨다.", QuestKind);
    }
}
