using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bottom-left grids: one grid (and its cancel grid) is shown per selection type.
/// </summary>
public partial class AttackMainPvPDlg : UIForm
{
    /// <summary>
    /// Shows the grid of the given type and hides the others; the cancel grids are hidden until a
    /// building's queue fills them again.
    /// </summary>
    public void InitGridList(eGridType type)
    {
        foreach (KeyValuePair<eGridType, UIGrid> pair in _bottomLeftCtrl.GirdList)
        {
            if (pair.Value != null)
                pair.Value.gameObject.SetActive(pair.Key == type);
        }

        foreach (KeyValuePair<eGridType, UIGrid> pair in _bottomLeftCtrl.CancelGirdList)
        {
            if (pair.Value != null)
                pair.Value.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Empties the unit grid when the building is deselected: every toggle of the shown grid is
    /// turned off and its children hidden.
    /// </summary>
    private void InitGirdToggle()
    {
        UIGrid grid;
        if (!_bottomLeftCtrl.GirdList.TryGetValue(gridtype, out grid) || grid == null)
            return;

        Transform trans = grid.transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            UIToggle toggle = child.GetComponent<UIToggle>();
            if (toggle != null)
                toggle.value = false;
            child.gameObject.SetActive(false);
        }
    }

    public UIScrollView GetScrollView()
    {
        return _bottomLeftCtrl._scrollView;
    }

    public UISprite Get_BottomLeft_ImageBar()
    {
        return _bottomLeftCtrl.Sprite_backImagebar;
    }
}
