/*
 * Removes quest effect objects once, when Init runs. A null or empty EffectName clears every
 * effect through RemoveAllEffectObj; otherwise only the named effect at X, Y is removed. Execute
 * returns false and IsNext returns true, so nothing is waited on.
 */
using UnityEngine;
using Simulator;

public class Action_RemoveEffect : EventTriggerSystem.Action
{
	public int X = 0;
	public int Y = 0;
	public string EffectName = string.Empty;

    public override void OnActive()
    {
    }

    public override void Init()
    {
        if (string.IsNullOrEmpty(EffectName))
        {
            NrTSingleton<QuestManager>.Instance.RemoveAllEffectObj();
        }
        else
        {
			NrTSingleton<QuestManager>.Instance.RemoveEffectObj(EffectName, X, Y);
        }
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
		return string.Format("{0} 이팩트를 제거한다", EffectName);
    }
}
