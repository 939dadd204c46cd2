using System.Collections.Generic;
using UnityEngine;

namespace ScrollGrid
{
    /// <summary>
    /// 롤링을 할 Object를 오브젝트 생성 및 관리한다.
    /// </summary>
    public class RollingObjManager
    {
        # region Private Member Variable

        CustomGrid _owner;

        /// <summary>
        /// 롤링 오브젝트 리스트
        /// </summary>
        List<RollingObject> _rollingObjList;

        /// <summary>
        /// 롤링 오브젝트가 위치한 패널
        /// </summary>
        UIPanel _panel;

        /// <summary>
        /// 롤링오브젝트에게 데이터를 넘겨줄 함수 이름
        /// </summary>
        string _dataSettingFunctionName = string.Empty;

        #endregion
        # region Constructor

        /// <summary>
        /// 생성사
        /// </summary>
        /// <param name="owner">CustomGrid</param>
        public RollingObjManager(CustomGrid owner)
        {
            _owner = owner;
            // The panel is looked up once here; its clipOffset and clip region drive every
            // recycling check.
            _panel = NGUITools.FindInParents<UIPanel>(_owner.gameObject);
            // Item scripts receive data through a method of this name. It gets an object[] holding
            // the data index and the data item.
            _dataSettingFunctionName = "SetGridData";
        }

        #endregion        
        # region Public Method

        /// <summary>
        /// RollingObjManager 초기화
        /// </summary>
        /// <param name="rollingObjList">CustomGrid의 RollingObjList</param>       
        /// <param name="dataList">CustomGrid의 DataList</param>
        public void Init(List<RollingObject> rollingObjList, ref List<object> dataList)
        {
            _rollingObjList = rollingObjList;
            // Fills the objects from data index 0 as soon as the list is taken.
            BegginningIdxSetting(dataList, 0);
        }

        /// <summary>
        /// 화면에 보이는 순서대로 정렬
        /// </summary>
        /// <param name="currentScrollDir">현잭 컨텐츠가 이동(drag)하는 방향</param>
        public void SortObjListByDirection(SCROLL_DIR currentScrollDir)
        {
            if (_rollingObjList == null)
            {
                return;
            }
            // List 가 비어있을 경우 Sort 할 필요없음
            if (_rollingObjList.Count == 0)
            {
                return;
            }
            // 방향에 따라 Sort 함
            if (currentScrollDir == SCROLL_DIR.UP || currentScrollDir == SCROLL_DIR.LEFT)
            {
                // 오름차순 Sorting
                AscendingSort();
            }
            else if (currentScrollDir == SCROLL_DIR.DOWN || currentScrollDir == SCROLL_DIR.RIGHT)
            {
                // 내림차순 Sorting
                DescendingSort();
            }
        }

        /// <summary>
        /// 롤링을 체크하여 굴러야되면 굴리고, 필요하지 않으면 데이터 초기 세팅
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="currentScrollDir"></param>
        /// <param name="scrollInfo"></param>
        /// <returns>0 : 롤링 안함, 1 : 롤링 함</returns>
        public int ObjDoRolling(List<object> dataList, SCROLL_DIR currentScrollDir, ref SerializeInfo scrollInfo)
        {
            // 데이터리스트가 비어있으면 리턴
            if (dataList.Count <= 0)
            {
                // 데이터 리스트가 비어있을 경우 롤링 할 필요가 없으므로 리턴
                return 0;
            }
            // 지금 롤링 했는가?
            int n_isRolling = 0;
            // 수직형 이라면
            if (scrollInfo.arrangement == Arrangement.Vertical)
            {
                // foreach 문 돌린다
                foreach (RollingObject rollingObject in _rollingObjList)
                {
                    // 비활성화상태라면 Continue
                    if (false == rollingObject._obj.activeSelf)
                    {
                        continue;
                    }
                    // 방향이 위쪽방향이면
                    switch (currentScrollDir)
                    {
                        case SCROLL_DIR.UP:
                            {
                                // 스크롤뷰를 통해 밖으로나간 오브젝트인지 체크
                                //  - RollingObject의 y world position 에서 panel offset y 를 뺀 것이 cell의 height 보다 작다면 껍데기 보이는것이다
                                if ((rollingObject._obj.transform.localPosition.y - _panel.clipOffset.y) < scrollInfo.cellHeight)
                                {
                                    continue;
                                }
                                // 뒤에 더 보여줄 데이터가 없으면 그냥 넘어간다
                                if ((dataList.Count - 1) <= GetCurrentLastDataIdx())
                                {
                                    continue;
                                }
                                // 출력할 다음 데이터의 Idx를 알아낸다
                                int n_nextIdx = GetCurrentLastDataIdx() + 1;
                                // 다음 데이터를 출력한다.
                                RollingObjDataSetting(rollingObject, ref dataList, n_nextIdx);
                                // 롤링했다.
                                n_isRolling++;
                            }
                            break;
                        // 방향이 아래쪽방향이면
                        case SCROLL_DIR.DOWN:
                            {
                                // 스크롤뷰를 통해 밖으로나간 오브젝트인지 체크
                                // - 현재 Panel의 OffSet 이 y 에서 현재 Panel의 OffSet Rect Height를 뺀것보다 현재 RollingObj의 y world position 이 높다면 껍데기 보이는것임
                                if ((_panel.clipOffset.y - _panel.baseClipRegion.w) <= rollingObject._obj.transform.localPosition.y)
                                {
                                    continue;
                                }
                                // 뒤에 더 보여줄 데이터가 없으면 그냥 넘어간다
                                if (GetCurrentStartDataIdx() == 0)
                                {
                                    continue;
                                }
                                //출력할 다음 데이터의 Idx를 알아낸다
                                int n_beginIdx = GetCurrentStartDataIdx() - 1;
                                //다음 데이터를 출력한다.
                                RollingObjDataSetting(rollingObject, ref dataList, n_beginIdx);
                                //롤링했다.
                                n_isRolling++;
                            }
                            break;
                    }
                }
            }
            // 수평형 이라면
            else if (scrollInfo.arrangement == Arrangement.Horizontal)
            {
                foreach (RollingObject rollingObject in _rollingObjList)
                {
                    // 비활성화상태라면 Continue
                    if (false == rollingObject._obj.activeSelf)
                    {
                        continue;
                    }
                    // 스크롤방향에 따라서 데이터 찾아 주기
                    switch (currentScrollDir)
                    {
                        // 스크롤이 오른쪽 방향이라면...
                        case SCROLL_DIR.RIGHT:
                            {
                                // 스크롤뷰를 통해 밖으로나간 오브젝트인지 체크
                                // - 현재 RollingObj의 x local position 이 현재 Panel의 OffSet x 보다 적다면 껍데기 보이는것이다
                                if (rollingObject._obj.transform.localPosition.x <= (_panel.clipOffset.x + _panel.baseClipRegion.z))
                                {
                                    continue;
                                }
                                // 뒤에 더 보여줄 데이터가 없으면 그냥 넘어간다
                                if (GetCurrentStartDataIdx() == 0)
                                {
                                    continue;
                                }
                                //출력할 다음 데이터의 Idx를 알아낸다
                                int n_beginIdx = GetCurrentStartDataIdx() - 1;
                                //다음 데이터를 출력한다.
                                this.RollingObjDataSetting(rollingObject, ref dataList, n_beginIdx);
                                //롤링했다.
                                n_isRolling++;
                            }
                            break;
                        // 스크롤이 왼쪽방향이라면...
                        case SCROLL_DIR.LEFT:
                            {
                                //스크롤뷰를 통해 밖으로나간 오브젝트인지 체크
                                //- 가로형에서 왼쪽 상단이 0,0 y축을 반대로 해서 구하면된다.
                                if ((_panel.clipOffset.x - rollingObject._obj.transform.localPosition.x) <= scrollInfo.cellWidth)
                                {
                                    continue;
                                }
                                // 뒤에 더 보여줄 데이터가 없으면 그냥 넘어간다
                                if ((dataList.Count - 1) <= GetCurrentLastDataIdx())
                                {
                                    continue;
                                }
                                //출력할 다음 데이터의 Idx를 알아낸다
                                int n_nextIdx = GetCurrentLastDataIdx() + 1;
                                //다음 데이터를 출력한다.
                                this.RollingObjDataSetting(rollingObject, ref dataList, n_nextIdx);
                                //롤링했다.
                                n_isRolling++;
                            }
                            break;
                    }
                }
            }
            // 이번에 롤링했는가?
            return n_isRolling;
        }

        /// <summary>
        /// 현재 활성화된 RollingObj 들을 정해진 위치로 Reposition 한다.
        /// </summary>
        /// <param name="scrollInfo">배치 정보</param>
        public void Reposition(SerializeInfo scrollInfo)
        {
            if (_rollingObjList == null)
            {
                return;
            }
            // foreach 문 돌린다 - 모든 롤링 오브젝트를 돌면서 리프레쉬한다.
            foreach (RollingObject element in _rollingObjList)
            {
                // 오브젝트 참조
                GameObject workingObject = element._obj;
                // 오브젝트가 null 이면 continue
                if (workingObject == null)
                {
                    continue;
                }
                // 오브젝트가 활성화 상태가 아니면 continue
                if (!workingObject.activeSelf)
                    continue;

                Vector3 standartObjPos = _owner._standardObjManager.GetStartPosition();
                // 가로형일 때
                Vector3 vector = (scrollInfo.arrangement == Arrangement.Horizontal) ?
                    new Vector3(standartObjPos.x + (scrollInfo.cellWidth * (element._idx / scrollInfo.maxPerLine)), -((scrollInfo.cellHeight) * (element._idx % scrollInfo.maxPerLine)), workingObject.transform.localPosition.z)
                    : // 세로형일 때
                    new Vector3(scrollInfo.cellWidth * (element._idx % scrollInfo.maxPerLine), standartObjPos.y - ((scrollInfo.cellHeight) * (element._idx / scrollInfo.maxPerLine)), workingObject.transform.localPosition.z);
                // 설정된 포지션으로 옮겨준다.
                workingObject.transform.localPosition = vector;
            }
        }

        /// <summary>
        /// 데이터 갱신 될 때 처음으로 Object 위치 및 데이터 세팅
        /// </summary>
        public void BegginningIdxSetting(List<object> dataList, int startDataIdx)
        {
            // 데이터가 비었으면 리턴
            if (dataList == null || dataList.Count == 0)
            {
                return;
            }
            // RollingObj 리스트가 NULL 일 경우 리턴
            if (_rollingObjList == null)
            {
                return;
            }
            // 데이터리스트 개수만큼 세팅을 한다.
            for (int i = 0; i < dataList.Count; i++)
            {
                // 넘어간다면 
                if (_rollingObjList.Count <= i)
                {
                    break;
                }
                int iReferencingDataIdx = startDataIdx + i;
                // 넘어간다면 
                if (dataList.Count <= iReferencingDataIdx)
                    break;
                // 오브젝트 활성화 시키기
                _rollingObjList[i]._obj.SetActive(true);

                // 데이터 세팅
                RollingObjDataSetting(_rollingObjList[i], ref dataList, iReferencingDataIdx);
            }
        }

        /// <summary>
        /// 데이터의 시작 Idx를 돌려준다.
        /// </summary>
        /// <returns></returns>
        public int GetCurrentStartDataIdx()
        {
            // 리스트 null 체크
            if (_rollingObjList == null)
            {
                return -1;
            }
            // 현재 세팅된 롤링 오브젝트 개수 체크
            if (this.ActiveRollingObjCount() <= 0)
            {
                return 0;
            }            
            // 데이터리스트 총 개수
            int n_startDataIdx = _owner._dataManager._TotalDataCount;
            // 모든 RollingObj의 데이터 Idx 체크.
            foreach (RollingObject rollingObj in _rollingObjList)
            {
                // 아직 활성화가 안되었으면 그냥 넘어간다. 
                if (rollingObj._obj.activeSelf == false)
                {
                    continue;
                }
                // 데이터인덱스가 음수이면 그냥 넘어간다.
                if (rollingObj._idx < 0)
                {
                    continue;
                }
                // 만약 가장 첫번째 Idx 보다 앞이라면 스왑 시켜주기
                if (n_startDataIdx < rollingObj._idx)
                {
                    continue;
                }
                n_startDataIdx = rollingObj._idx;
            }
            return n_startDataIdx;
        }

        /// <summary>
        /// 새로운 데이타가 왔을 경우 인덱스 초기화
        /// </summary>
        public void IdxInit()
        {
            // 리스트 null 체크
            if (_rollingObjList == null)
            {
                return;
            }
            // 들고 있는 RollingObj 모두 검사
            foreach (RollingObject element in _rollingObjList)
            {
                if (element._obj == null)
                    continue;
                // Idx 를 초기화 시키자
                element._idx = -1;                
            }
        }

        /// <summary>
        /// 활성화된 롤링 오브젝트 개수 체크
        /// </summary>
        public int ActiveRollingObjCount()
        {
            // 리스트 null 체크
            if (_rollingObjList == null)
            {
                return 0;
            }
            // 활성화된 Object 개수
            int n_count = 0;
            // 검사
            foreach (RollingObject rollingObj in _rollingObjList)
            {
                if (rollingObj._obj == null)
                    continue;
                if (rollingObj._obj.activeSelf == false)
                {
                    continue;
                }
                ++n_count;
            }
            return n_count;
        }       

        /// <summary>
        /// 활성화 되어 있는 RollingObj중 데이터들의 idx가 음수인것들 모두 SetActive(false) 해줌
        /// </summary>
        public void ActiveFalseDataIdxExceedObj()
        {
            // 리스트 null 체크
            if (_rollingObjList == null)
            {
                return;
            }
            // 모든 RollingObj 검사
            foreach (RollingObject rollingObj in _rollingObjList)
            {
                if(rollingObj._obj == null)
                    continue;
                if (rollingObj._obj.activeSelf == false)
                {
                    continue;
                }
                // -1 is the marker IdxInit sets on objects that received no data.
                if (rollingObj._idx < 0)
                {
                    rollingObj._obj.SetActive(false);
                }
            }
        }               

        /// <summary>
        /// 마지막 데이터가 보이는가?
        /// </summary>
        public bool LastDataIsShown()
        {
            // 마지막 인덱스 데이터가 있는지 체크
            RollingObject lastIdxObj = GetLastDataObj();
            if (lastIdxObj == null)
            {
                return false;
            }
            // 마지막 인덱스 데이터의 bounds
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(_panel.cachedTransform, lastIdxObj._obj.transform);
            // 마지막 인덱스 데이터가 컨스트레인 영역에 존재하는가? (제한된 영역의 Panel 에 보이는가?)
            Vector3 constrainOffset = _panel.CalculateConstrainOffset(bounds.min, bounds.max);
            // A zero offset means the bounds already lie inside the clip area, so the last item is
            // fully visible. Any nonzero offset counts as not shown.
            return (constrainOffset.sqrMagnitude > 0f) ? false : true;
        }

        #endregion
        # region Private Method

        /// <summary>
        /// index에 해당하는 데이터를 Object에 보내주어 내용을 변경한다.
        /// </summary>
        /// <param name="rollingObj">RollingObj</param>
        /// <param name="dataList">전체 데이터 리스트</param>
        /// <param name="idx">넘겨줄 데이터의 idx</param>
        private void RollingObjDataSetting(RollingObject rollingObj, ref List<object> dataList, int idx)
        {
            if(rollingObj == null)
            {
                return;
            }
            // Out-of-range indices leave the object and its stored index unchanged.
            if (dataList == null || dataList.Count <= idx)
            {
                return;
            }
            // 넘겨 줄 데이터
            object[] data = new object[2] { idx, dataList[idx] };
            // 롤링 오브젝트에 idx 대입
            rollingObj._idx = idx;
            // 롤링 오브젝트에 넘겨준다
            rollingObj._obj.SendMessage(_dataSettingFunctionName, data, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// 현재 보여지고 있는 데이터의 마지막 Idx를 돌려준다.
        /// </summary>
        /// <returns></returns>
        private int GetCurrentLastDataIdx()
        {
            // 리스트가 뭔가 이상하면 리턴
            if (_rollingObjList == null)
            {
                return -1;
            }
            // 리턴할 마지막 Idx
            int n_lastDataIdx = -1;
            // 모든 RollingObj의 데이터 Idx 체크.
            foreach (RollingObject rollingObj in _rollingObjList)
            {
                // 아직 활성화가 안되었으면 그냥 넘어간다. 
                if (rollingObj._obj.activeSelf == false)
                {
                    continue;
                }
                // 가장 마지막 Idx 보다 앞이라면 넘어간다
                if (rollingObj._idx < n_lastDataIdx)
                {
                    continue;
                }
                n_lastDataIdx = rollingObj._idx;
            }
            return n_lastDataIdx;
        }

        /// <summary>
        /// Idx 값을 오름차순으로 정렬한다.
        /// </summary>
        private void AscendingSort()
        {
            if (_rollingObjList == null)
            {
                return;
            }
            // 오름차순으로 Sorting
            _rollingObjList.Sort(delegate (RollingObject first, RollingObject second)
            {
                return first._idx.CompareTo(second._idx);
            });
        }

        /// <summary>
        /// Idx 값을 내림차순으로 정렬한다.
        /// </summary>
        private void DescendingSort()
        {
            if (_rollingObjList == null)
            {
                return;
            }
            _rollingObjList.Sort(delegate (RollingObject first, RollingObject second)
            {
                return second._idx.CompareTo(first._idx);
            });
        }

        /// <summary>
        /// 가장 마지막 인덱스 데이터의 RollingObj 돌려주기
        /// </summary>
        /// <returns></returns>
        private RollingObject GetLastDataObj()
        {
            // 마지막 인덱스 데이터 체크
            int n_totalDataCount = _owner._dataManager._TotalDataCount - 1;
            // 마이너스 체크
            if (n_totalDataCount < 0)
            {
                return null;
            }
            // 모든 RollingObj 체크.
            foreach (RollingObject rollingObj in _rollingObjList)
            {
                // 마지막 인덱스 데이터가 아니라면 넘어간다.
                if (rollingObj._idx != n_totalDataCount)
                {
                    continue;
                }
                return rollingObj;
            }
            return null;
        }

        #endregion

        #region Debug
        /// <summary>
        /// 데이터 이터레이터 검색.
        /// </summary>
        public void DebugLogDeprecated()
        {
            Debug.Log("Data Start Idx : " + GetCurrentStartDataIdx());
            Debug.Log("Data Last Idx : " + GetCurrentLastDataIdx());
        }
        #endregion
    }
}
