using System.Collections.Generic;
using UnityEngine;

namespace ScrollGrid
{
    /// <summary>
    /// 롤링을 할 Object를 생성하는 클래스
    /// </summary>
    public class RollingObjCreator
    {

        //반드시 성능을 위해 Object 개수만큼 생성

        #region Private Member Variable

        CustomGrid _owner;

        SerializeInfo _scrollInfo;

        #endregion
        #region Constructor

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="owner">CustomGrid Component</param>        
        private RollingObjCreator(CustomGrid owner, SerializeInfo scrollInfo)
        {
            _owner = owner;
            _scrollInfo = scrollInfo;
        }

        #endregion
        #region Public Method

        /// <summary>
        /// RollingObj List 생성
        /// </summary>
        /// <param name="owner">CustomGrid Component</param>        
        public static List<RollingObject> Create(CustomGrid owner, SerializeInfo scrollInfo)
        {
            RollingObjCreator rollingObjCreator = new RollingObjCreator(owner, scrollInfo);
            return rollingObjCreator.CreateRollingObjList();
        }

        #endregion
        #region Private Method

        /// <summary>
        /// RollingObj List 생성. 화면에 보이는 object 개수와, 버퍼 object 개수(3줄)를 곱해서 개수를 정함(기획서 -> 계산방법)
        /// </summary>
        private List<RollingObject> CreateRollingObjList()
        {
            int n_objCount = CalculateCreateRollingObjCount();

            List<RollingObject> returnList = new List<RollingObject>();
            for(int i=0; i< n_objCount; i++)
            {
                returnList.Add(CreateRollingObject(i));
            }
            return returnList;
        }

        /// <summary>
        /// 롤링을 하기위해 생성해야될 Object의 개수를 정한다. (기획서참고)
        /// </summary>
        /// <returns>생성해야될 Object 개수</returns>
        int CalculateCreateRollingObjCount()
        {
            // 먼저 4줄을 생성하자 - 버퍼 3줄과 일부 걸침을 1줄로 가정
            const int n_addObjLine = 4;
            // Adds four extra lines beyond the visible ones. Example: a clip height of 800 with
            // cellHeight 200 gives 4 full lines; with maxPerLine 3 that is 12 objects plus 12
            // extra, 24 in all.
            int n_addObjCount = _scrollInfo.maxPerLine * n_addObjLine;
            return FullObjectCountInPanel() + n_addObjCount;
        }

        /// <summary>
        /// 롤링을 할 Object을 생성하고 초기화 시킨다.
        /// </summary>
        /// <param name="iIDX">현재 생성 횟수</param>
        /// <returns>생성한 RollingObject</returns>
        RollingObject CreateRollingObject(int iIDX)
        {
            // With no prefab, an entry holding a null object is still returned, so the list keeps
            // its full length.
            if (_scrollInfo.rollingObjPrefab == null)
            {
                Debug.LogError(" ListGrid Rolling Obj Is NULL ");
                return new RollingObject(null, -1);
            }
            GameObject addedObject = NGUITools.AddChild(_owner.gameObject, _scrollInfo.rollingObjPrefab);
            addedObject.transform.localScale = Vector3.one;
            // The creation index in the name keeps the instances apart in the hierarchy.
            addedObject.name = string.Format("{0}_{1}", _scrollInfo.rollingObjPrefab.name, iIDX);
            // Created hidden; objects become active only when data is assigned to them.
            addedObject.SetActive(false);
            return new RollingObject(addedObject, -1);
        }

        /// <summary>
        /// RollingObj 가 위치할 Panel 에 온전히 보여질 Object 개수. 버퍼용 Object 개수와 혼동금지
        /// </summary>
        int FullObjectCountInPanel()
        {
            UIPanel parrentPanel = NGUITools.FindInParents<UIPanel>(_owner.gameObject);
            // Ceil counts a partly visible line as a full one, so 750 / 200 gives 4. Vertical uses
            // the clip height, horizontal the clip width.
            int n_multiplyValue = (_scrollInfo.arrangement == Arrangement.Vertical) ? (int)Mathf.Ceil(parrentPanel.baseClipRegion.w / _scrollInfo.cellHeight) : (int)Mathf.Ceil(parrentPanel.baseClipRegion.z / _scrollInfo.cellWidth);
            return n_multiplyValue * _owner._serializeInfo.maxPerLine;
        }

        #endregion
    }
}
