using UnityEngine;

/// <summary>
/// 스크롤뷰 그대로 쓰면 안되는 이유
/// - 각 Bounds의 끝에 도달하였는지 체크를 위해  Drag가 종료 될 때 호출되는 callback을 받을 가상함수 추가 
/// - Bounds 의 끝에 도달했는지 판별하기 위해 "mPressed" 변수가 호출 될 수 있도록 처리
/// </summary>
public class UIScrollViewEx : UIScrollView
{
    /// <summary>
    /// Read-only view of NGUI's protected press flag; the setter ignores any assignment.
    /// </summary>
    public bool _Pressed { get { return mPressed; } private set { } }
}
