using UnityEngine;

using NavMeshPlus.Plugin;

[RequireComponent(typeof(UnityEngine.NavMeshObstacle))]
/// <summary>
/// NavGrid시스템 
/// NavGrid 장애물을 배치할 객체의 속성
/// </summary>
[AddComponentMenu("NavGridPathFinder/NavGridObstacle")]
public class NavGridObstacle : MonoBehaviour
{
    /// <summary>
    /// 장애물 회피 우선 순위
    /// </summary>
    public int level;

    private Vector3 orgPos;
    private Transform trx;

    /// <summary>
    /// 네비게이션 장애물을 활성화 / 비활성화 한다.
    /// </summary>
    /// <param name="onOff">onOff : true 이면 활성화, false 비활성</param>
    public void EnableObstacle(bool onOff)
    {
        if (onOff)
        {
            OnEnable();
        }
        else
        {
            OnDisable();
        }
    }

    void Awake()
    {
        // The component moves its parent, so the object must have a parent.
        trx = transform.parent.transform;
        orgPos = trx.position;
    }

    void OnEnable()
    {
        trx.position = orgPos;
    }

    void OnDisable()
    {
        // Turning the obstacle off sinks the parent to y -10000 instead of disabling it; turning
        // it on restores the position saved in Awake.
        trx.position = new Vector3(orgPos.x, -10000, orgPos.z);
    }
}
