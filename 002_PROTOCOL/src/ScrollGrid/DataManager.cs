/*
 * Wraps the caller's list itself, not a copy, so inserts and removals here change the list the
 * grid was initialised with. Both edits check the range and log an error instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ScrollGrid
{
	public class DataManager
	{
		private List<object>		_dataList;

		public DataManager(List<object> dataList)
		{
			_dataList = dataList;
		}

		public int _TotalDataCount
		{
			get
			{
				return _dataList.Count;
			}
			private set
			{}
		}

		public List<object>	_TotalDataList
		{
			get
			{
				return _dataList;
			}
			private set
			{}
		}

		public void InsertRange(int index, List<object> dataList)
		{
			if(dataList == null || dataList.Count == 0) { return;}
			// An index equal to Count is accepted and appends at the end.
			if(_dataList.Count < index)
			{
				Debug.LogError("Index is Error. Data Count : " + _dataList.Count + ", Idx : " + index);
				return;
			}

			_dataList.InsertRange(index, dataList);
		}

		public void RemoveRange(int index, int count)
		{
			if(_dataList == null || _dataList.Count == 0) { return;}
			// Rejects ranges whose last index falls outside the list. With 5 items, index 3 and
			// count 2 removes items 3 and 4, while count 3 is refused.
			if(_dataList.Count <= (index + count - 1))
			{
				Debug.LogError("Index is Error. Data idx Exceed : " + _dataList.Count + ", Idx : " + index +", count : " + count);
				return;
			}

			Debug.Log("RemoveRange PrevDataCount : " + _dataList.Count);
			_dataList.RemoveRange(index, count);
			Debug.Log("RemoveRange PostDataCount : " + _dataList.Count);
		}
	}

}
