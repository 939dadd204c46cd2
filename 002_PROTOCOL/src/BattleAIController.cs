/*
 * Drives one BattleUnit from Unity's frame loop. The unit's Update runs as a slower tick about
 * every 0.1 s, and fast_update and the AI behaviour run every frame while the unit is alive and
 * not in ShowTime. Nothing runs until Set supplies the unit; in the editor, a gizmo line shows the
 * unit's current target.
 */
using UnityEngine;

public class BattleAIController : MonoBehaviour
{
    // AI 를 제어할 유닛, 현재는 Unit 이 AI 의 역할을 가진다
    [SerializeField]
    BattleUnit unit = null;

    // 참조 용으로 target GameObect 가 있는 것
    [SerializeField]
    GameObject target = null;

    // 전달된 목표 위치
    [SerializeField]
    Vector3 targetPos = Vector3.zero;

    // 목표 앵글
    [SerializeField]
    float targetAngle = 0;

    // 유닛의 상태
    [SerializeField]
    BattleUnit.eState state = BattleUnit.eState.Idle;

    // 현재 AI 상태
    [SerializeField]
    string currentAIStatus = string.Empty;
    [SerializeField]
    public int AIStatus = 0;

    float nextUpdateTime = 0.0f;
    float elapsed = 0.0f;

    void Start()
    {
        // null 체크
        if (null == target) { }

        if (state == BattleUnit.eState.Idle)
        {
        }

        if (currentAIStatus.Contains(string.Empty))
        {
        }
        elapsed = 0.0f;
        // The first tick comes after a random 0.01 to 0.1 s, which spreads the ticks of separate
        // controllers over different frames.
        nextUpdateTime = Random.Range(0.01f, 0.1f);
    }
    void Update()
    {
        elapsed += Time.deltaTime;
        if (unit == null)
            return;
        if (elapsed >= nextUpdateTime)
        {
            // unit.Update receives the total time since Start, not the time since the last tick.
            // The next tick is due 0.1 s after that total, so it fires on the first frame at or
            // past that point.
            unit.Update(elapsed);
            nextUpdateTime = elapsed + 0.1f;
        }

        unit.fast_update();
        if (unit == null)
            return;
        if (unit.Dead == true)
            return;

        if (unit.State == BattleUnit.eState.ShowTime)
            return;

        unit.AIBehvior.Update();
    }
    void FixedUpdate()
    {
    }

    void OnDrawGizmos()
    {
        if (unit == null)
            return;
        if (unit.Dead == true)
            return;
        if (unit.Target == null)
            return;
        if (unit.Target.Dead == true)
            return;

        // Magenta for Ally value 0, yellow for any other value.
        if ((int)unit.Ally == 0)
            Gizmos.color = new Color(1f, 0f, 1f);
        else
            Gizmos.color = new Color(1f, 1f, 0f);

        Gizmos.DrawLine(unit.CenterPos, unit.Target.CenterPos);
    }

    public void Set(BattleUnit unit)
    {
        this.unit = unit;
    }
}
