/*
 * Creates a loading indicator from a prefab as a child of the grid and places it one cell before
 * the first cell. It sits a cellHeight above in vertical grids and a cellWidth to the left in
 * horizontal ones; other arrangements leave its position unchanged.
 */
using UnityEngine;

namespace ScrollGrid
{
	public class LoadingUIManager
	{
		private CustomGrid		_owner;
		private GameObject		_startLoadingUI;
		private GameObject		_lastLoadingUI;
		private string			_startLoadingUIName	= string.Empty;
		private string			_lastLoadUIName		= string.Empty;

		public LoadingUIManager(CustomGrid owner)
 		{
			_owner = owner;
		}

		public void Init(GameObject loadingUIPrefab)
		{
			_startLoadingUI = CreateStartLoadingUI(loadingUIPrefab);
		}

		private GameObject CreateStartLoadingUI(GameObject prefab)
		{
			GameObject startLoadingUI = NGUITools.AddChild(_owner.gameObject, prefab);
			startLoadingUI.name = _startLoadingUIName;
			if(_owner._serializeInfo.arrangement == Arrangement.Vertical)
			{
				startLoadingUI.transform.localPosition = new Vector3(0, _owner._serializeInfo.cellHeight, 0);
			}
			else if(_owner._serializeInfo.arrangement == Arrangement.Horizontal)
			{
				startLoadingUI.transform.localPosition = new Vector3(-_owner._serializeInfo.cellWidth, 0, 0);
			}

			return startLoadingUI;
		}
	}
}
