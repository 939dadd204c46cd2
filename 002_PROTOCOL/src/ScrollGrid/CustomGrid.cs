/*
 * Runs a scrolling grid that reuses a small pool of rolling cell objects across a larger data
 * list. Awake builds the helpers, then Init hands the data and prefab to the Initializer, which
 * creates the DataManager and RollingObjManager. Each frame Update checks scroll limits and
 * direction, rolls cells toward the scroll direction and may free memory once enough data has
 * rolled past. InsertRange, RemoveRange and CenterOnTarget do nothing until Init has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ScrollGrid
{
	public class CustomGrid : UIWidgetContainer
	{
		private UIPanel					_panel;
		
		private Initializer				_initializer;
		public SerializeInfo			_serializeInfo;

		public DataManager				_dataManager;
		public StandardObjManager		_standardObjManager;
		private DirChecker				_dirChecker;
		private MemoryCleaner			_memoryCleaner;
		public RollingObjManager		_rollingObjManager;
		public Interface				_interface;

		private ScrollViewLimitOverChecker		_limitOverChecker;

		private int						_rollingDataCount;
		private bool					_isGridInit;
		private int						_maxRollingCountPerFrame = 10;

		/// <summary>
		/// Editor context-menu action that lays children out once with a temporary UIGrid,
		/// configured from the serialized cell size, then removes that component again.
		/// </summary>
		[ContextMenu("Execute")]
		public virtual void Reposition()
		{
			UIGrid grid = GetGridComponent();
			SetGridComponentData(grid);
			grid.Reposition();

			DestroyImmediate(grid);
		}

		private UIGrid GetGridComponent()
		{
			UIGrid grid = GetComponent<UIGrid>();
			if(grid == null)
			{
				grid = gameObject.AddComponent<UIGrid>();
			}

			return grid;
		}

		private void SetGridComponentData(UIGrid grid)
		{
			grid.cellWidth	= _serializeInfo.cellWidth;
			grid.cellHeight	= _serializeInfo.cellHeight;
			grid.arrangement	= (UIGrid.Arrangement)(System.Enum.Parse(typeof(UIGrid.Arrangement), _serializeInfo.arrangement.ToString()));
			grid.sorting		= (UIGrid.Sorting)(System.Enum.Parse(typeof(UIGrid.Sorting), _serializeInfo.arrangement.ToString()));
			grid.pivot		= UIWidget.Pivot.TopLeft;
		}

		private void Awake()
		{
			// Stops a second run when Init has already forced Awake before Unity calls it.
			if(_isGridInit)
			{
				return;
			}

			_panel = NGUITools.FindInParents<UIPanel>(gameObject);
			if(_panel.clipOffset.x != 0 || _panel.clipOffset.y != 0)
			{
				Debug.LogError(gameObject.name.ToString() + " Erro : clipOffset.x, y should be 0");
			}

			_dirChecker = new DirChecker(gameObject, _serializeInfo);
			_memoryCleaner = new MemoryCleaner();
			_standardObjManager = new StandardObjManager(this);
			_limitOverChecker = new ScrollViewLimitOverChecker(gameObject);
			_initializer = new Initializer(this);
			_interface = Interface.Create(this);
			_maxRollingCountPerFrame = 10;

			_isGridInit = true;
		}

		private void Update()
		{
			_limitOverChecker.Update();
			// Direction must be refreshed before realignment, because rolling reads the current
			// direction set here.
			_dirChecker.Update();
			RealignmentScrolledObjList();
			MemoryClean();
		}

		public void Init(List<object> dataList, GameObject objPrefab)
		{
			if(!_isGridInit)
			{
				Awake();
			}
			
			_initializer.Init(dataList, objPrefab);
			_isGridInit = true;
		}

		public void CenterOnTarget(int dataIdx)
		{
			if(!_initializer._Initialized) { return; }
			if(_dataManager == null) { return; }
			// Indexes at or beyond the data count are ignored: with 5 items, only 0 to 4 move the
			// panel.
			if(_dataManager._TotalDataCount <= dataIdx) { return; }

			MovePanelSetter.MoveToTarget(this, dataIdx, true);
		}

		public void InsertRange(int idx, List<object> additionalDataList)
		{
			if(!_initializer._Initialized) { return; }
			if(_dataManager == null) { return; }
			if(additionalDataList == null) { return; }

			_dataManager.InsertRange(idx, additionalDataList);
			_initializer.ResetAdd();
		}

		public void RemoveRange(int idx, int count)
		{
			if(!_initializer._Initialized) { return; }
			if(_dataManager == null) { return; }

			_dataManager.RemoveRange(idx, count);
			_initializer.ResetRemove();
		}

		public void SetLimitOverCallback(ScrollViewLimitOverChecker.FrontOverCallback frontOverCallback, ScrollViewLimitOverChecker.RearOverCallback rearOverCallback)
		{
			_limitOverChecker.SetLimitOverCallback(frontOverCallback, rearOverCallback);
		}

		private void RealignmentScrolledObjList()
		{
			if(_dirChecker._CurrentScrollDir == SCROLL_DIR.NOT) { return; }
			if(_rollingObjManager == null) { return; }

			// Makes at most 10 rolling passes per frame and stops at the first pass that moves no
			// cell, so a fast fling catches up over several frames.
			for(int i = 0; i < _maxRollingCountPerFrame; ++i)
			{
				int rollingCount = RollingObjProcess();
				if(rollingCount == 0)
				{
					break;
				}
			}
		}

		private int RollingObjProcess()
		{
			_rollingObjManager.SortObjListByDirection(_dirChecker._CurrentScrollDir);
			int rollingCount = ObjDoRolling();
			_rollingObjManager.Reposition(_serializeInfo);
			if(_serializeInfo.keepWithinPanel && (_panel != null))
			{
				_panel.ConstrainTargetToBounds(transform, true);
			}

			return rollingCount;
		}

		private int ObjDoRolling()
		{
			int rollingCount = _rollingObjManager.ObjDoRolling(_dataManager._TotalDataList, _dirChecker._CurrentScrollDir, ref _serializeInfo);
			_rollingDataCount += rollingCount;

			return rollingCount;
		}

		private void MemoryClean()
		{
			if(_serializeInfo.memoryClear == null) { return; }
			if(_serializeInfo.memoryClear._useMemoryClear == false) { return; }
			// With the default threshold of 20, cleaning is tried only after 21 or more items have
			// rolled. The counter resets only when the cleaner reports a scroll end, so a long
			// scroll keeps counting until it stops.
			if(_rollingDataCount <= _serializeInfo.memoryClear._clearMeoryRollingDataCount) { return; }

			bool isCleaned = _memoryCleaner.CleanPerform(_dirChecker._CurrentScrollDir, _dirChecker._PrevScrollDir);
			if(!isCleaned)	
			{
				return;
			}

			_rollingDataCount = 0;
		}
	}
}
