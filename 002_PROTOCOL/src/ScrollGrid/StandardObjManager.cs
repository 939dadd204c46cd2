using UnityEngine;

namespace ScrollGrid
{
    /// <summary>
    /// 기준 Object를 생성 및 관리한다.
    /// </summary>
    public class StandardObjManager
    {
        #region Private Member Variable

        /// <summary>
        /// Custom Grid
        /// </summary>
        CustomGrid _owner;

        /// <summary>
        /// 기준 Object
        /// </summary>
        GameObject _startObj;

        /// <summary>
        /// 기준 Object
        /// </summary>
        GameObject _lastObj;

        /// <summary>
        /// StartObj의 이름값
        /// </summary>
        string _startObjName = string.Empty;

        /// <summary>
        /// LastObj의 이름값
        /// </summary>
        string _lastObjName = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// 생성자
        /// </summary>
        public StandardObjManager(CustomGrid owner)
        {
            _startObjName = "StandardStart";
            _lastObjName = "StandardLast";
            _owner = owner;
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Standard Obj Create
        /// </summary>
        public void Create()
        {
            // 기준 Object Create
            CreateStandardObj();
        }

        /// <summary>
        /// 스타트 오브젝트 포지션 돌려줌.
        /// </summary>
        /// <returns></returns>
        public Vector3 GetStartPosition()
        {
            if (_startObj == null)
            {
                return Vector3.zero;
            }
            return _startObj.transform.localPosition;
        }

        /// <summary>
        /// 마지막 오브젝트 포지션 돌려줌.
        /// </summary>
        /// <returns></returns>
        public Vector3 GetLastPosition()
        {
            if (_lastObj == null)
            {
                return Vector3.zero;
            }
            return _lastObj.transform.localPosition;
        }

        /// <summary>
        /// 기준 Obj 리프레쉬
        /// </summary>
        public void RefreshStandardObj()
        {
            // 기준 스타트 Obj 위치 세팅
            StartObjPositionSettingByDataCount(_startObj);
            // 기준 라스트 Obj 위치 세팅
            LastObjPositionSettingByDataCount(_lastObj);
        }        
        #endregion

        #region Private Method

        /// <summary>
        /// 기준 Object를 생성한다. (롤링 오브젝트 AutoRepositon 용)
        /// </summary>
        void CreateStandardObj()
        {
            // Order matters: the last marker is placed relative to the start marker's position, so
            // the start marker must exist first.
            _startObj = CreateStandardStartObj();
            _lastObj = CreateStandradLastObj();
        }

        /// <summary>
        /// 기준 Start Object를 Customgrid에 생성해준다.
        /// </summary>
        GameObject CreateStandardStartObj()
        {
            // 데이터가 비어있다면 기준 start Obj 를 생성하지 않는다.
            if (_owner._dataManager._TotalDataCount <= 0)
            {
                // With no data neither marker is created, and GetStartPosition and GetLastPosition
                // then return zero.
                return null;
            }
            // Each marker is an instance of the "Empty" prefab loaded from Resources.
            GameObject standardObj = NGUITools.AddChild(_owner.gameObject, (GameObject)(Resources.Load("Empty")));
            StartObjPositionSettingByDataCount(standardObj);
            standardObj.name = _startObjName;
            // Dimension을 설정해주기 위해서 Widget 컴포넌트를 붙여줌
            UIWidget standardWidghet = standardObj.AddComponent<UIWidget>();
            // The widget gives the marker the size of one cell, truncated to whole units, so it
            // takes part in widget bounds.
            standardWidghet.SetDimensions((int)_owner._serializeInfo.cellWidth, (int)_owner._serializeInfo.cellHeight);
            return standardObj;
        }

        /// <summary>
        /// 데이터 개수 만큼 Scroll Grid 에 넣어줘야 될 데이터 beginning index 기준 Start Obj 위치를 정해준다.
        /// </summary>
        /// <param name="standardStartObj">Satrt Object candidate</param>
        void StartObjPositionSettingByDataCount(GameObject standardStartObj)
        {
            if (standardStartObj == null)
            {
                return;
            }
            // 시작 인덱스
            int n_Position = 0;
            // 방향에 따라서 위치를 달리한다.
            if (_owner._serializeInfo.arrangement == Arrangement.Vertical)
            {
                // n_Position is always 0, so in either arrangement the start marker always sits at
                // the local origin.
                standardStartObj.transform.localPosition = new Vector3(0f, _owner._serializeInfo.cellHeight * (n_Position / _owner._serializeInfo.maxPerLine), 0f);
            }
            else if (_owner._serializeInfo.arrangement == Arrangement.Horizontal)
            {
                standardStartObj.transform.localPosition = new Vector3(-_owner._serializeInfo.cellWidth * (n_Position / _owner._serializeInfo.maxPerLine), 0f, 0f);
            }
        }

        /// <summary>
        /// 기준 Last Object를 Customgrid에 생성해준다.
        /// </summary>
        GameObject CreateStandradLastObj()
        {
            // 데이터가 비어있다면 기준 last Obj 를 생성하지 않는다.
            if (_owner._dataManager._TotalDataCount <= 0)
            {
                return null;
            }
            GameObject standardObj = NGUITools.AddChild(_owner.gameObject, (GameObject)(Resources.Load("Empty")));
            LastObjPositionSettingByDataCount(standardObj);
            standardObj.name = _lastObjName;
            // Dimension을 설정해주기 위해서 Widget 컴포넌트를 붙여줌
            UIWidget standardWidghet = standardObj.AddComponent<UIWidget>();
            standardWidghet.SetDimensions((int)_owner._serializeInfo.cellWidth, (int)_owner._serializeInfo.cellHeight);
            return standardObj;
        }

        /// <summary>
        /// 데이터 개수 만큼 Scroll Grid 에 넣어줘야 될 데이터 Last index 기준 Last Obj 위치를 정해준다.
        /// </summary>
        /// <param name="standardLastObj">Last Object candidate</param>
        void LastObjPositionSettingByDataCount(GameObject standardLastObj)
        {
            if (standardLastObj == null)
            {
                return;
            }
            // 마지막 데이터 인덱스
            int n_Position = (_owner._dataManager._TotalDataCount - 1);
            // Clamped so an empty data count does not give a negative line.
            n_Position = Mathf.Max(0, n_Position);
            // Integer division already floors non-negative values.
            int n_Row = (int)Mathf.Floor(n_Position / _owner._serializeInfo.maxPerLine);
            // 방향에 따라서 위치를 달리한다.
            if (_owner._serializeInfo.arrangement == Arrangement.Vertical)
            {
                // Reads _startObj directly; both markers are created under the same condition, so
                // the start marker exists whenever this one does.
                standardLastObj.transform.localPosition = new Vector3(0f, _startObj.transform.localPosition.y - (_owner._serializeInfo.cellHeight * n_Row), 0f);
            }
            else if (_owner._serializeInfo.arrangement == Arrangement.Horizontal)
            {
                standardLastObj.transform.localPosition = new Vector3(_startObj.transform.localPosition.x + (_owner._serializeInfo.cellWidth * n_Row), 0f, 0f);
            }
        }

        #endregion
    }
}
