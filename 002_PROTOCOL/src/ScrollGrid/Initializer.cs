/*
 * Sets up a CustomGrid once and realigns it after its data changes. Init creates the DataManager
 * over the given list, the standard object and the rolling objects, then puts the grid's first
 * cell at the panel's leading edge. ResetAdd and ResetRemove refresh the standard object, re-seat
 * the rolling objects from a start index, roll them once in a fixed direction and reposition them.
 * The remove path also deactivates cells past the data and pulls the panel back when it sits
 * beyond its scroll limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ValtaNix;

namespace ScrollGrid
{
	public class Initializer
	{
		private CustomGrid	_owner;
		private bool		_initialized;

		public Initializer(CustomGrid owner)
		{
			_owner = owner;
		}

		public bool		_Initialized
		{
			get
			{
				return _initialized;
			}
			private set
			{}
		}

		public void Init(List<object> dataList, GameObject objPrefab)
		{
			// The flag is set before any work, so a second Init call is ignored even with a
			// different list or prefab.
			if(_initialized) { return; }

			_initialized = true;

			_owner._dataManager = new DataManager(dataList);
			_owner._serializeInfo.rollingObjPrefab = objPrefab;

			if(_owner._standardObjManager != null)
			{
				_owner._standardObjManager.Create();
			}

			List<RollingObject> rollingObjList = RollingObjCreator.Create(_owner, _owner._serializeInfo);
			_owner._rollingObjManager = new RollingObjManager(_owner);
			_owner._rollingObjManager.Init(rollingObjList, ref dataList);
			_owner._rollingObjManager.Reposition(_owner._serializeInfo);
			GridAdjustFirstPosition();
		}

		public void ResetAdd()
		{
			_owner._standardObjManager.RefreshStandardObj();
			int idx = _owner._rollingObjManager.GetCurrentStartDataIdx();
			_owner._rollingObjManager.BegginningIdxSetting(_owner._dataManager._TotalDataList, idx);
			
			_owner._rollingObjManager.Reposition(_owner._serializeInfo);
			RealignmentRollingObj(RESET_SORT.ADD_DATA);

			_owner._rollingObjManager.Reposition(_owner._serializeInfo);
			GridAdjustFirstPosition();
		}

		public void ResetRemove()
		{
			_owner._standardObjManager.RefreshStandardObj();
			int idx = CalculateStartIdx();

			_owner._rollingObjManager.IdxInit();
			_owner._rollingObjManager.BegginningIdxSetting(_owner._dataManager._TotalDataList, idx);

			_owner._rollingObjManager.Reposition(_owner._serializeInfo);
			RealignmentRollingObj(RESET_SORT.REMOVE_dATA);

			_owner._rollingObjManager.Reposition(_owner._serializeInfo);
			_owner._rollingObjManager.ActiveFalseDataIdxExceedObj();
			
			if(ExeedLimit())
			{
				MovePanelSetter.MoveToTarget(_owner, idx, false);
			}

			GridAdjustFirstPosition();
		}

		private void GridAdjustFirstPosition()
		{
			UIPanel mPanel = _owner.GetComponentInParent<UIPanel>();
			if(mPanel == null) { return; }
		
			if(_owner._serializeInfo.arrangement == Arrangement.Vertical)
			{
				// Puts the first row's centre half a cell below the view's top edge: a 400-high
				// view with 100-high cells gives y = 150.
				_owner.transform.localPosition = new Vector3(_owner.transform.localPosition.x, (mPanel.GetViewSize().y / 2) - (_owner._serializeInfo.cellHeight / 2), _owner.transform.localPosition.z);
			}
			else if(_owner._serializeInfo.arrangement == Arrangement.Horizontal)
			{
				_owner.transform.localPosition = new Vector3(-(mPanel.GetViewSize().x / 2) + (_owner._serializeInfo.cellWidth / 2), _owner.transform.localPosition.y, _owner.transform.localPosition.z);
			}
		}

		private void RealignmentRollingObj(RESET_SORT resetSort)
		{	
			SerializeInfo info = _owner._serializeInfo;
			SCROLL_DIR turnDir = SCROLL_DIR.NOT;
		
			if(resetSort == RESET_SORT.ADD_DATA)
			{
				// Added data rolls as if scrolling toward the start (LEFT or UP); removed data
				// rolls as if scrolling toward the end (RIGHT or DOWN).
				turnDir = _owner._serializeInfo.arrangement == Arrangement.Horizontal ? SCROLL_DIR.LEFT : SCROLL_DIR.UP;
			}
			else if(resetSort == RESET_SORT.REMOVE_dATA)
			{
				turnDir = _owner._serializeInfo.arrangement == Arrangement.Horizontal ? SCROLL_DIR.RIGHT : SCROLL_DIR.DOWN;
			}

			_owner._rollingObjManager.ObjDoRolling(_owner._dataManager._TotalDataList, turnDir, ref info);
		}

		private int FullObjectCountInPanel()
		{
			UIPanel mPanel = NGUITools.FindInParents<UIPanel>(_owner.gameObject);

			// Counts the cells that fit in the clip region: a clip height of 400 with 100-high
			// cells gives 4 lines, multiplied by maxPerLine.
			int lineCount = _owner._serializeInfo.arrangement == Arrangement.Vertical ? (int)Mathf.Ceil((float)mPanel.baseClipRegion.w / (float)_owner._serializeInfo.cellHeight) : (int)Mathf.Ceil((float)mPanel.baseClipRegion.z / (float)_owner._serializeInfo.cellWidth) ;
			return lineCount * _owner._serializeInfo.maxPerLine;
		}

		private bool ExeedLimit()
		{
			UIPanel scrollView = _owner.transform.GetComponentInParent<UIPanel>();

			Vector3 limitPosition = MovePanelSetter.LimitPosition(_owner._serializeInfo.arrangement, _owner, scrollView.transform.localPosition);
			// Any difference between the clamped and the current panel position means the panel is
			// past a scroll limit.
			if(!limitPosition.Equals(scrollView.transform.localPosition)) { return true; }

			return false;
		}

		private int CalculateStartIdx()
		{
			int idx = _owner._rollingObjManager.GetCurrentStartDataIdx();
			if(ExeedLimit())
			{
				idx = Mathf.Max(0, _owner._dataManager._TotalDataCount - 1 - _owner._rollingObjManager.ActiveRollingObjCount());
			}

			// Example: 100 items, 4 visible cells and a current start of 98 give 100 <= 102, so
			// idx becomes 95. Any start below 4 is then reset to 0.
			if(_owner._dataManager._TotalDataCount <= (idx + FullObjectCountInPanel()))
			{
				idx = Mathf.Max(0, _owner._dataManager._TotalDataCount - 1 - FullObjectCountInPanel());
			}

			if(idx < FullObjectCountInPanel())
			{
				idx = 0;
			}

			return idx;
		}
	}
}
