using UnityEngine;
namespace ScrollGrid
{
    /// <summary>
    /// Scorllview 끝에 도달했다면 call back 하기위한 클래스
    /// </summary>
    public class ScrollViewLimitOverChecker
    {
        /// <summary>
        /// Front Limit Over Callback
        /// </summary>
        public delegate void FrontOverCallback();
        /// <summary>
        /// Rear Limit Over Callback
        /// </summary>
        public delegate void RearOverCallback();

        /// <summary>
        /// Scroll View Ex
        /// </summary>
        UIScrollViewEx _scrollViewEx;
        /// <summary>
        /// Panel
        /// </summary>
        UIPanel _panel;

        /// <summary>
        /// Front Limit Over Callback
        /// </summary>
        FrontOverCallback _frontOverCallback;
        /// <summary>
        /// Rear Limit Over Callback
        /// </summary>
        RearOverCallback _rearOverCallback;

        /// <summary>
        /// 이전에 터치를 했었는가?
        /// </summary>
        bool _prevTouchPress;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="owner">ScrollViewLimitOverChecker를 호출한 Object</param>
        public ScrollViewLimitOverChecker(GameObject owner)
        {
            // 스크롤뷰 가져오기
            _scrollViewEx = owner.GetComponentInParent<UIScrollViewEx>();
            // 스크롤뷰 Null 이라면 ERROR 출력 - 경고?
            if(_scrollViewEx == null)
            {
                Debug.LogError("UIScrollViewEx Component 가 없습니다. Component 를 확인하여 주세요.");
            }
            // 스크롤뷰 DragFinished return 될 때 처리할 것 등록
            if(_scrollViewEx != null)
            {
                // The check runs only when NGUI reports a finished drag; nothing else here calls
                // it.
                _scrollViewEx.onDragFinished += LimitOverCheckProcess;
            }
            // panel 가져오기
            _panel = owner.GetComponentInParent<UIPanel>();            
        }

        /// <summary>
        /// 꼭 넣어줘야됨
        /// </summary>
        public void Update()
        {
            // Must be called every frame. It copies the press state so the drag-finished handler
            // can see whether the touch was held on the frame before. Without it _prevTouchPress
            // stays false and no callback ever fires.
            _prevTouchPress = _scrollViewEx._Pressed;
        }

        /// <summary>
        /// 스크롤 뷰의 끝에 도달했을 때 call back 등록
        /// </summary>
        /// <param name="frontOverCallback">front 에 도달했을 경우 콜백</param>
        /// <param name="rearOverCallback">rear 에 도달했을 경우 콜백</param>
        public void SetLimitOverCallback(FrontOverCallback frontOverCallback, RearOverCallback rearOverCallback)
        {
            _frontOverCallback = frontOverCallback;
            _rearOverCallback = rearOverCallback;
        }

        /// <summary>
        /// 끝에 도달했는지 체크하고 끝이면 Callback 하는 함수
        /// </summary>
        public void LimitOverCheckProcess()
        {
            // 처음에 클릭 한 상태가 아니면 그냥 나간다.
            if (!_prevTouchPress)
            {
                return;
            }
            // 범위 overflow 체크 1
            Vector3 constraintOffset = CalculateConstrainOffset();
            // 오버 안함
            if (!IsScrollViewLimitOver(constraintOffset))
            {
                return;
            }            
            // 어떻게 liniit over 했는가
            OVER_DIR dir = CalculateLimitOverDir(constraintOffset);
            // 리미트 Over Callback 호출
            CallLimitOverCallback(dir);
        }

        /// <summary>
        /// 스크롤뷰가 Limit에 오버했는지 체크
        /// </summary>
        /// <param name="constraintOffset"></param>
        /// <returns></returns>
        bool IsScrollViewLimitOver(Vector3 constraintOffset)
        {
            // Offsets shorter than 0.1 units count as within bounds.
            return (constraintOffset.magnitude >= 0.1f) ? true : false;
        }

        /// <summary>
        /// 컨트레인이 되기 전 오프셋 계산
        /// </summary>
        /// <returns></returns>
        Vector3 CalculateConstrainOffset()
        {
            // With no panel or scroll view the offset is zero, which reads as not over the limit.
            if(_panel == null || _scrollViewEx == null)
            {
                return Vector3.zero;
            }
            // 스크롤뷰의 bounds
            Bounds scrollViewBounds = _scrollViewEx.bounds;
            // 컨스트레인 평염된 bounds
            Vector3 constraintOffset = _panel.CalculateConstrainOffset(scrollViewBounds.min, scrollViewBounds.max);
            // Overshoot on an axis the view cannot move along is dropped, so it cannot trigger a
            // callback.
            if (!_scrollViewEx.canMoveHorizontally)
            {
                constraintOffset.x = 0f;
            }
            if (!_scrollViewEx.canMoveVertically)
            {
                constraintOffset.y = 0f;
            }
            return constraintOffset;
        }

        /// <summary>
        /// limit 오버 방향 계산
        /// </summary>
        /// <param name="constraintOffset"></param>
        /// <returns></returns>
        OVER_DIR CalculateLimitOverDir(Vector3 constraintOffset)
        {
            // 방향에 따라 Position 처리
            if (_scrollViewEx.movement == UIScrollView.Movement.Horizontal)
            {
                if (0f < constraintOffset.x)
                {
                    return OVER_DIR.REAR;
                }
                else if (constraintOffset.x < 0f)
                {
                    return OVER_DIR.FRONT;
                }                
            }
            else if (_scrollViewEx.movement == UIScrollView.Movement.Vertical)
            {
                if (0f < constraintOffset.y)
                {
                    return OVER_DIR.FRONT;
                }
                else if (constraintOffset.y < 0f)
                {
                    return OVER_DIR.REAR;
                }                
            }
            return OVER_DIR.NOT;
        }
        
        /// <summary>
        /// Limit Over 콜백 호출
        /// </summary>
        void CallLimitOverCallback(OVER_DIR overDir)
        {
            // NOT and unset callbacks do nothing.
            if(overDir == OVER_DIR.FRONT)
            {
                // front Overflow
                if (_frontOverCallback != null)
                {
                    _frontOverCallback.Invoke();
                }
            }
            else if(overDir == OVER_DIR.REAR)
            {
                // rear Overflow
                if (_rearOverCallback != null)
                {
                    _rearOverCallback.Invoke();
                }
            }
        }

        /// <summary>
        /// 오버 경계 체크할 방향
        /// </summary>
        enum OVER_DIR
        {
            NOT,
            FRONT,
            REAR,
        }
    }
}
