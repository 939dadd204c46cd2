/*
 * Looks up the text for GroupKey and TextKey and shows it once as a system message of the chosen
 * type, converting ShowTime seconds to milliseconds (for example, 3.0 becomes 3000). The trigger
 * then moves on immediately.
 */
using UnityEngine;
using ValtaNix;

public class Action_ColorNotify : EventTriggerSystem.Action
{
    public GameDef.eSYSTEM_MESSAGE_TYPE Type;
    public string GroupKey = "Notify";
    public string TextKey = string.Empty;
    public float ShowTime = 3.0f;


    public Action_ColorNotify()
    {

    }
    public override void Init()
    {
        string finTextContent = ValtaNix.NTextManager.Instance.GetText(GroupKey, TextKey, string.Empty);

        GlobalFunc.SetSystemMessage(finTextContent, Type, (long)(ShowTime * 1000.0f));
    }
    public override bool Execute()
    {
        return false;
    }
    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0}를 {1}초 동안 공지한다.", TextKey, ShowTime);
    }
}
