using UnityEngine;

public class PvPAction_RemoveMiniMapEffect : EventTriggerSystem.Action
{
	public PvPAction_RemoveMiniMapEffect()
	{
	}
	public override void OnActive()
	{
	}
	/// <summary>
	/// This clears every minimap effect that ShowMiniMapEffect registered with QuestManager.
	/// </summary>
	public override void Init()
	{
		NrTSingleton<QuestManager>.Instance.Remove_MiniMap_EffectObj();
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행	
	public override string GetComment() { return string.Format("미니맵 이팩트를 모두 제거한다"); }
}
