using UnityEngine;
using System.Collections;
/// <summary>
/// 좌 우 확대 축소 애니메이션
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UILabelEntireLoopAni : UILabelAnimationBase
{
    /// <summary>
    /// 루프 간격 변화 값
    /// </summary>
    [SerializeField]
    float _loopIntervalPlusValue = 0f;
    /// <summary>
    /// 현재 루프 간격
    /// </summary>
    float _currentLoopInterval = 0f;
    /// <summary>
    /// 루프 시간
    /// </summary>
    [SerializeField]
    float _loopTime = 1.5f;
    /// <summary>
    /// 루프 돌아는 간격 시간
    /// </summary>
    [SerializeField]
    float _loopInterval = 0.1f;

    void Awake()
    {
        _label = GetComponent<UILabel>();
        _prevValue = string.Empty;
        _nextValue = string.Empty;
        _currentState = STATE.WAIT;
        // StartCoroutine is called with this string, so it must match the coroutine method name
        // exactly.
        _directionCoroutineName = "LoopEntireNumber";
    }
    
    void Update()
    {
        // 애니메이션 동작 중이면 리턴
        if (_currentState == STATE.DIRECTION)
        {
            return;
        }
        // 숫자인지 체크 (숫자일 경우에만 돌아간다)
        if (IsTextParseIntAvaliable(_label.text) == false)
        {
            return;
        }
        // 10000 이상 Text Comma 처리
        AddCommaProcess();

        // 텍스트가 바꼈는지 순수 값만 체크
        if (IsTextChange() == false)
        {
            return;
        }
        // 방향 세팅
        StartDirection();
    }

    /// <summary>
    /// 애니메이션 시작(방향)
    /// </summary>    
    void StartDirection()
    {
        _currentState = STATE.DIRECTION;
        // 다음 STRING
        _nextValue = PureValue(_label.text);
        // 루프 간격 Min 값으로 세팅
        _currentLoopInterval = _loopInterval;
        // 루프 사운드 재생
        PlayLoopSound();
        // 방향 코루틴 시작
        StartCoroutine(_directionCoroutineName);
    }

    IEnumerator LoopEntireNumber()
    {
        // Direction Start Time
        float directionStartTime = Time.realtimeSinceStartup;

        while (true)
        {
            // 시간 종료?
            if (IsDirectionTimeOver(directionStartTime, _loopTime))
            {
                break;
            }
   
            // 라벨 값 Random
            LabelChangeRandom();
            // 10000 이상 Text Comma 처리
            _label.text = AddComma(_label.text);
            // Interval 만큼 대기
            yield return new WaitForSeconds(_currentLoopInterval);
            // Interval Plus
            _currentLoopInterval += _loopIntervalPlusValue ;
        }
        // 애니메이션 종료 처리 하고
        EndDirection();
    }

    /// <summary>
    /// 애니메이션 종료
    /// </summary>
    void EndDirection()
    {
        // 방향 종료
        _label.text = _nextValue;
        // 현재 이전 값 대입
        _prevValue = PureValue(_label.text);
        // 10000 이상 Text Comma 처리
        _label.text = AddComma(_label.text);
        // 상태 대기로
        _currentState = STATE.WAIT;
        // 사운드 재생 Stop
        StopLoopSound();
        // 애니메이션 종료 사운드 재생
        PlayEndSound();
    }   
}
