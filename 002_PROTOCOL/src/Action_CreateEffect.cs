/*
 * Spawns a prefab effect at a map position through InstantObjectManager, optionally plays a sound
 * on it, and lets the trigger continue in the same frame.
 */
using UnityEngine;

public class Action_CreateEffect : EventTriggerSystem.Action
{
    public int PosX = 0;
    public int PosY = 0;
    public float Angle = 0;
    public string EffectName = string.Empty;
    public float ScaleX = 1;
    public float ScaleY = 1;
    public float LifeTime = 2.0f;
    public string Route = "Effects";
    public string SoundRoute = string.Empty;
    public Action_CreateEffect()
    {

    }
    public override void Init()
    {
        Vector3 EffPos;
        // PosY is mapped to the world Z axis, and the effect is placed at height 1.
        EffPos.x = PosX;
        EffPos.z = PosY;
        EffPos.y = 1;
        Vector3 EffectScale;
        // ScaleX is used for both X and Y, so the vertical scale follows the horizontal one;
        // ScaleY sets Z.
        EffectScale.x = ScaleX;
        EffectScale.y = ScaleX;
        EffectScale.z = ScaleY;

        // With the default Route, the path becomes Prefabs/Effects/ followed by EffectName.
        GameObject EffObj = InstantObjectManager.Make("Prefabs/" + Route + "/" + EffectName, EffPos, LifeTime, null, EffectScale, Angle);


        //LifeTime이 음수 이면, Effect를 이벤트가 끝날때 자동 제거 시켜줌.
        if (LifeTime < 0.0f)
        {
            NrTSingleton<QuestManager>.Instance.AddEffectObj(EffObj);
        }

        if (!string.IsNullOrEmpty(SoundRoute))
        {
            // The sound is attached to the spawned effect object and is played in OVERLAP mode.
            AudioManager.Instance.PlaySFX(EffObj, SoundRoute, true, AudioManager.ePlayType.OVERLAP); 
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
        return string.Format("X:{0}, Y:{1} 좌표에 {2}이팩트를 {3}초간 출력한다", PosX, PosY, EffectName, LifeTime);
    }
}
