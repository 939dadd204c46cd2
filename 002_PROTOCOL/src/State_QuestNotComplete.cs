/*
 * Trigger state that is true while the quest named by the code string QuestKind is not complete.
 * OnActive splits the code into package, group and quest parts through QuestManager, and Verify
 * asks QuestManager about those parts.
 */
using UnityEngine;
using EventTriggerSystem;

public class State_QuestNotComplete : State
{
    private byte PackageKind = 0;
    private byte GroupKind = 0;
    private short Quest = 0;
    public string QuestKind = string.Empty;

    public State_QuestNotComplete() { }

    public override void OnActive()
    {
        PackageKind = QuestManager.ParseQuestPackageKind(QuestKind);
        GroupKind = QuestManager.ParseQuestGroupKind(QuestKind);
        Quest = QuestManager.ParseQuestKind(QuestKind);
    }

    public override bool Verify()
    {
        // An empty code is filled once from the currently selected quest and parsed, so later
        // calls keep that quest even if the selection changes.
        if (string.IsNullOrEmpty(QuestKind))
        {
            QuestKind = NrTSingleton<QuestManager>.Instance.SelectedQuest.ToString();
            OnActive();
        }

        if (NrTSingleton<QuestManager>.Instance.IsComplete(PackageKind, GroupKind, Quest) == false)
            return true;

        return false;
    }

    public override string GetComment()
    {
        return string.Format("", this.QuestKind);
    }
}
