/*
 * Runs a horizontally paged scroll view with a fixed pool of content holders that are reused
 * instead of creating one per page. Set instantiates the pool side by side, one page width apart,
 * named contentName_01, _02 and so on, then calls SetData and UpdateData for each. Update, called
 * repeatedly, watches the drag panel's x. When the panel passes half a page, Update moves a holder
 * found by name under the grid to the far end, renames it to its new page and asks UpdateData to
 * refill it. SetPage and SetScrollPosToCenter jump the panel directly and shift clipOffset by the
 * opposite amount.
 */
using UnityEngine;

public class ReuseScrollViewItem
{
    /// <summary>
    /// SetData gets a 1-based holder index and the new object. UpdateData gets the page to fill,
    /// the current page and the pool size.
    /// </summary>
    public delegate void SetData( int index, GameObject go );
    public delegate bool UpdateData( int updatePageNum, int currentPageNum, int maxContentCnt );

    UIPanel _dragPanel;
    GameObject _grid;

    /// <summary>
    /// 1-based number of the page currently in view.
    /// </summary>
    int _pageNum = 1;
    /// <summary>
    /// Width of one page, taken from the panel's clip region.
    /// </summary>
    float _pageWidth;

    string _contentName = string.Empty;

    int _maxContentCnt = 3;
     
	SetData _setData;
	UpdateData _updateData;

	/// <summary>
	/// Cleared when UpdateData returns false, which stops Update from paging forward. Set and
	/// SetPage turn it back on.
	/// </summary>
	bool _isUpdateData = true;

	/// <summary>
	/// Clip offset recorded at the end of Set. SetPage and SetScrollPosToCenter add their offsets
	/// to it.
	/// </summary>
	Vector2	_initDragPanelClipOffset = Vector2.zero;

	/// <summary>
	/// Set and Update both stop here on failure. A null panel or grid, zero width, empty name or
	/// non-positive pool size turns the scroller off.
	/// </summary>
	bool IsValidate()
    {
        if (null == _dragPanel)
        {
            return false;
        }

        if (null == _grid)
        {
            return false;
        }

        if (0.0f >= _pageWidth)
        {
            return false;
        }

        if (string.IsNullOrEmpty(_contentName))
        {
            return false;
        }

        if (0 >= _maxContentCnt)
        {
            return false;
        }

        return true;
    }

    public void Set(UIPanel dragPanel, GameObject grid,
        string contentName, int maxContentCnt,
         SetData setData, UpdateData updateData)
    {
        _dragPanel = dragPanel;
        _grid = grid;
        // The clip region's z is its width. Without a panel the width is 0, which fails
        // validation.
        _pageWidth = dragPanel != null ? dragPanel.baseClipRegion.z : 0.0f;

        _contentName = contentName;
        _maxContentCnt = maxContentCnt;

        _setData = setData;
        _updateData = updateData;

        _pageNum = 1;

		_isUpdateData = true;

        if (IsValidate() == false)
        {
            return;
        }

        if (null != _dragPanel)
        {
            string holderPrefabPath = string.Format("Interface/{0}", _contentName);
            for (int i = 0; i < _maxContentCnt; ++i)
            {
                // A failed load returns at once, leaving fewer holders and skipping both the
                // initial UpdateData calls and the clip offset capture.
                Object prefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(holderPrefabPath, "UI Root (2D)");
                
                if (null == prefab)
                {
                    return;
                }

                GameObject goContentHolder = Object.Instantiate(prefab) as GameObject;
                
                if (null != goContentHolder)
                {
                    goContentHolder.transform.parent = _dragPanel.gameObject.transform;

                    Vector3 localPos = Vector3.zero;
                    // Holder i sits at i times the page width, so a width of 800 and a pool of 3
                    // give x = 0, 800 and 1600.
                    localPos.x = i * _pageWidth;

                    goContentHolder.transform.localScale = _dragPanel.transform.localScale;
                    goContentHolder.transform.localPosition = localPos;

                    // Names are 1-based and padded to two digits, such as Item_01. Update and
                    // SetPage find holders by this name.
                    goContentHolder.name = string.Format("{0}_{1:D2}", _contentName, i + 1);
                    _setData(i + 1, goContentHolder);
                }
            }

			_initDragPanelClipOffset = _dragPanel.clipOffset;
		}

        if (null != _updateData)
        {
            for (int i = 0; i < _maxContentCnt; ++i)
            {
                _updateData(i + 1, _pageNum, _maxContentCnt);
            }
        }
    }

    public void Update()
    {
        if (false == IsValidate())
        {
            return;
        }

        // The panel moves left as content scrolls right, so -x is the distance scrolled. With a
        // width of 800, page 1 advances once -x passes 400.
        if (-_dragPanel.gameObject.transform.localPosition.x > (_pageNum * _pageWidth) - _pageWidth * 0.5f)
        {
            if( _isUpdateData == true )
            {
	            _pageNum++;
	
	            // With a pool of 3, reaching page 3 recycles holder _01: it moves to x = 3 × width
	            // and is renamed _04, ready for page 4.
	            if (_maxContentCnt <= _pageNum)
	            {
	                Transform nextObj = NkUtil.GetChildNoRecursive(_grid.transform, string.Format("{0}_{1:D2}", _contentName, _pageNum - (_maxContentCnt - 1)));
	
	                if (null != nextObj)
	                {
	                    Vector3 localPos = Vector3.zero;
	                    localPos.x = _pageNum * _pageWidth;
	                    nextObj.localPosition = localPos;
	
	                    nextObj.name = string.Format("{0}_{1:D2}", _contentName, _pageNum + 1);
	                }
	            }
	
	            if (null != _updateData)
	            {
	                // Refills the page one ahead. A false result blocks further forward paging.
	                _isUpdateData = _updateData(_pageNum + 1, _pageNum, _maxContentCnt);
	            }
          	}
        }

        // Backward threshold: on page 3 with a width of 800, the view steps back once -x drops
        // below 1200.
        if (-_dragPanel.gameObject.transform.localPosition.x < ((_pageNum - 1) * _pageWidth) - _pageWidth * 0.5f)
        {
	        _pageNum--;

            if (0 >= _pageNum)
            {
                _pageNum = 1;
            }

	        // With a pool of 3, stepping back to page 2 takes holder _04, moves it to x = 0 and
	        // renames it _01 for page 1.
	        if ((_maxContentCnt -1) <= _pageNum)
	        {
	            Transform previousObj = NkUtil.GetChildNoRecursive(_grid.transform, string.Format("{0}_{1:D2}", _contentName, _pageNum + 2));
	
	            if (null != previousObj)
	            {
	                Vector3 localPos = Vector3.zero;
	                localPos.x = (_pageNum - (_maxContentCnt - 1)) * _pageWidth;
	                previousObj.localPosition = localPos;
	
	                previousObj.name = string.Format("{0}_{1:D2}", _contentName, _pageNum - (_maxContentCnt - 2));
	            }
	        }
	
	        if (null != _updateData)
	        {
	            _isUpdateData = _updateData(_pageNum - (_maxContentCnt - 2), _pageNum, _maxContentCnt);
	        }
	    }
    }

    public void SetPage( int setPageNum)
    {
        if (0 >= setPageNum)
        {
            return;
        }

		// Starts at the lowest holder number implied by the old page, at least 1. The loop walks
		// one pool's worth of names from there.
		int after = _pageNum - (_maxContentCnt - 2);
		after = after <= 0 ? 1 : after;

		_isUpdateData = true;

		Vector3 localPos = Vector3.zero;
		// Page n puts the panel at x = -(n-1) × width, and the clip offset moves the opposite way.
		// Page 3 at a width of 800 gives x = -1600 and clip offset 1600 plus the initial offset.
		localPos.x = -(setPageNum -1) * _pageWidth;

		_dragPanel.transform.localPosition = localPos;

		Vector2 clipOffset = _dragPanel.clipOffset;
		clipOffset.x = -localPos.x + _initDragPanelClipOffset.x;
		_dragPanel.clipOffset = clipOffset;

		_pageNum = setPageNum;

		if (null != _updateData)
        {
			for( int ii = 0; ii < _maxContentCnt; ++ii)
			{
	            // Maps a holder to its slot in the pool and to the page that slot should show near
	            // the target. A target of page 5 with a pool of 3 gives slots 1, 2 and 3 pages 4,
	            // 5 and 6.
	            int value = after % _maxContentCnt;
	            value = value == 0 ? _maxContentCnt : value;
	            int finalValue = value + _maxContentCnt*( (setPageNum - (value - 1)) / _maxContentCnt );
	
	            if (value > finalValue)
	                finalValue = value;
	
	            Transform obj = NkUtil.GetChildNoRecursive(_grid.transform, string.Format("{0}_{1:D2}", _contentName, after));
	            if (null != obj)
	            {
	                Vector3 newlocalPos = Vector3.zero;
	                newlocalPos.x = (finalValue - 1) * _pageWidth;
	                obj.localPosition = newlocalPos;
	
	                obj.name = string.Format("{0}_{1:D2}", _contentName, finalValue);
	            }
	
	            after++;
	            // Each call overwrites _isUpdateData, so only the last refill decides whether
	            // forward paging continues.
	            _isUpdateData = _updateData(finalValue, _pageNum, _maxContentCnt);
	        }
        }
    }

    public void SetScrollPosToCenter( GameObject go )
    {
        // go must have a parent. The parent's x is added to go's own x to get the scroll target.
        GameObject parent = go.transform.parent.gameObject;

        Vector3 parentLocalPos = Vector3.zero;
        parentLocalPos.x = parent.transform.localPosition.x;

        Vector3 posOfFinalObject = Vector3.zero;
        posOfFinalObject.x = go.transform.localPosition.x + parentLocalPos.x;

        // A negative target leaves the scroll position unchanged.
        if( 0 > posOfFinalObject.x )
        {
            return;
        }
           
        // Moving the panel by -x and the clip offset by +x keeps the visible area over go, the
        // same pairing SetPage uses.
        _dragPanel.transform.localPosition = -posOfFinalObject;

        Vector2 clipOffset = _dragPanel.clipOffset;
        clipOffset.x = posOfFinalObject.x + _initDragPanelClipOffset.x;
        _dragPanel.clipOffset = clipOffset;
    }
}
