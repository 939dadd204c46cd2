/*
 * Opens, closes and looks up NGUI panels by name, keeping a static name-to-panel cache so that a
 * prefab is instantiated under the UI root once, through UIFormManager.__uiForm_Load_Instantiate,
 * and reused after that. Closing hands off to an attached UIForm's Close when there is one.
 * Otherwise a UIAnimation component, added if missing, is asked to play "close" or "open". The
 * active state is switched directly when that check returns false. Entries leave the private cache
 * only through DeleteCachePanel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class UIPanelCache
{
	/// <summary>
	/// Keyed by the exact name passed to GetPanel. A prefab without a UIPanel component is never
	/// stored, so each later GetPanel call for it instantiates another copy.
	/// </summary>
	private static Dictionary<string, UIPanel> cachePanels = new Dictionary<string, UIPanel>();

    public static void ClosePanel(UIPanel panel, bool bDestroyAssets = false)
    {
        if (panel == null)
        {
            return;
        }
        
        // An already inactive panel returns at once, so a repeated close neither animates nor
        // changes anything.
        if (NGUITools.GetActive(panel.gameObject) == false)
        {
            return;
        }

        UIForm uiform = panel.gameObject.GetComponent<UIForm>();
        
        // A panel that carries a UIForm is closed through the form's own Close and returns here,
        // so the animation path below runs only for panels without a UIForm.
        if (uiform != null)
        {
            uiform.Close();
            return;
        }

        UIAnimation aniControl = panel.gameObject.GetComponent<UIAnimation>();
        if (aniControl == null)
        {
            aniControl = panel.gameObject.AddComponent<UIAnimation>();
        }

        // 꺼지는 폼에 붙어 있는 UIAnimation 컴포넌트의 UIAnimationCheck()함수를 실행시킴 'close'
        if (aniControl.UIAnimationCheck(panel.gameObject, "close") == false)
        {
            NGUITools.SetActive(panel.gameObject, false);
        }
	}
	/// <summary>
	/// Close UI form
	/// </summary>
	/// <param name="name">Close ui name.</param>
	/// <param name="bDestroyAssets">Destroy assets flag.</param>
	public static UIPanel ClosePanel(string name, bool bDestroyAssets = false)
	{
		// GetPanel creates the panel on first use, so closing a name that was never opened first
		// instantiates its prefab.
		var panel = GetPanel(name, "UI Root (2D)");
		if (panel == null)
		{
			return null;
		}

		ClosePanel(panel, bDestroyAssets);
		return panel;
	}
    /// <summary>
    /// Close UI form
    /// </summary>
    /// <param name="sender">Close ui.</param>
    /// <param name="bDestroyAssets">Destroy assets flag.</param>
    public static UIPanel ClosePanel(GameObject sender, bool bDestroyAssets = false)
	{
		// Searches the sender and its parents, so a button nested inside a panel can close the
		// panel that contains it.
		var panel = NGUITools.FindInParents<UIPanel>(sender);
        if (panel == null)
        {
            return null;
        }

        if (NGUITools.GetActive(panel.gameObject) == false)
		{
			return panel;
		}
        
        UIForm uiform = panel.gameObject.GetComponent<UIForm>();
        
        if (uiform != null)
        {
            uiform.Close();
            return panel;
        }
        
        UIAnimation aniControl = panel.gameObject.GetComponent<UIAnimation>();
        if (aniControl == null)
        {
            aniControl = panel.gameObject.AddComponent<UIAnimation>();
        }
        // 꺼지는 폼에 붙어 있는 UIAnimation 컴포넌트의 UIAnimationCheck()함수를 실행시킴 'close'
        if (aniControl.UIAnimationCheck(panel.gameObject, "close") == false)
        {
            NGUITools.SetActive(panel.gameObject, false);
        }

		return panel;
	}
	/// <summary>
	/// Open UI form
	/// </summary>
	/// <param name="panel">Open form.</param>
	public static UIPanel OpenPanel(UIPanel panel)
	{
		if (panel == null)
		{
			return null;
		}

		if( NGUITools.GetActive( panel.gameObject ) == true )
		{
			return panel;
		}

        UIAnimation aniControl = panel.gameObject.GetComponent<UIAnimation>();
        if (aniControl == null)
        {
            aniControl = panel.gameObject.AddComponent<UIAnimation>();
        }

        // 켜지는 폼에 붙어 있는 UIAnimation 컴포넌트의 UIAnimationCheck()함수를 실행시킴 'open'
        if (aniControl.UIAnimationCheck(panel.gameObject, "open") == false)
        {
            // The panel is activated here only when UIAnimationCheck reports false.
            NGUITools.SetActive(panel.gameObject, true);
        }
        
		return panel;
	}

	/// <summary>
	/// Open UI form
	/// </summary>
	/// <param name="name">Open ui name.</param>
	public static UIPanel OpenPanel(string name)
	{
		var panel = GetPanel(name, "UI Root (2D)");
		if (panel == null)
		{
			return null;
		}

		if( NGUITools.GetActive( panel.gameObject ) == true )
		{
			return panel;
		}

		// Unlike the UIPanel overload, this activates first and then plays "open" without checking
		// the result, so the panel ends up active either way.
		NGUITools.SetActive( panel.gameObject, true );
        UIAnimation ani = panel.gameObject.GetComponent<UIAnimation>();
        if (ani == null)
        {
            ani = panel.gameObject.AddComponent<UIAnimation>();
        }

        ani.UIAnimationCheck(panel.gameObject, "open");
        return panel;
    }

    public static GameObject OpenPanel(string name, string child_name)
    {
        var panel = GetPanel(name, "UI Root (2D)");
        if (panel == null)
        {
            return null;
        }

        // Returns null both here and when the child is missing, so a caller cannot tell "already
        // open" from "no such child".
        if (NGUITools.GetActive(panel.gameObject) == true)
        {
            return null;
        }

        UIAnimation ani = panel.gameObject.GetComponent<UIAnimation>();
        if (ani == null)
        {
            ani = panel.gameObject.AddComponent<UIAnimation>();
        }

        // 켜지는 폼에 붙어 있는 UIAnimation 컴포넌트의 UIAnimationCheck()함수를 실행시킴 'open'
        if (ani.UIAnimationCheck(panel.gameObject, "open") == false)
        {
            NGUITools.SetActive(panel.gameObject, true);
        }
        
        // Deactivates every child first, then re-enables only the named one. The result is that a
        // single section of the panel is shown.
        NGUITools.SetActiveChildren(panel.gameObject, false);
        Transform trans = GetChild(panel.gameObject, child_name);
        if (trans == null)
        {
            return null;
        }

        NGUITools.SetActive(trans.gameObject, true);
        return trans.gameObject;
    }

    public static UIPanel GetPanel(UnityEngine.GameObject obj, string name)
    {
        UnityEngine.Transform form = NkUtil.GetChild(obj.transform, name);
        if (form == null)
            return null;
        UIPanel panel = form.gameObject.GetComponent<UIPanel>();
        if (panel == null)
            return null;
        return panel;
    }

    /// <summary>
    /// Get the specified panel.
    /// </summary>
    /// <param name="name">Panel name.</param>
    /// <param name="UIRoot">UI root name.</param>
    public static UIPanel GetPanel(string name, string UIRoot = "UI Root (2D)")
	{
		// A cache hit returns the stored panel without loading or instantiating anything.
		if (cachePanels.ContainsKey(name))
		{
			return cachePanels[name];
		}

		// On a miss, the prefab is instantiated and parented under UIRoot's Cam05_NGUI/Anchor
		// while keeping its local transform. For example, two GetPanel("Shop") calls yield one
		// instance.
		GameObject jsonPrefab =  UIFormManager.Instance.__uiForm_Load_Instantiate(name, UIRoot);
		if (jsonPrefab == null)
		{
			return null;
		}

		UIPanel panel = jsonPrefab.GetComponent<UIPanel>();
		if (panel != null)
		{
			cachePanels.Add(name, panel);
        }

		return panel;
	}

    /// <summary>
    /// 이름에 해당하는 자식 Transform을 찾는다.
    /// </summary>
    /// <param name="name"></param>
    /// <returns>없을시 Null이 리턴</returns>
    public static Transform GetChild(UIPanel panel, string name)
    {
        // A name equal to the object's own name returns the object itself. Otherwise FindChild
        // resolves the name as a path below it, so a deeper child needs a name such as "a/b".
        if(panel.name.Equals(name))
        {
            return panel.transform;
        }

        Transform child = panel.transform.FindChild(name);

        return child;
    }
    public static Transform GetChild(GameObject obj, string name)
    {
        if (obj.name.Equals(name))
        {
            return obj.transform;
        }

        Transform child = obj.transform.FindChild(name);

        return child;
    }
    /// <summary>
    /// @brief UI Panel cache에 등록된 것만 삭제함.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool DeleteCachePanel(string name)
	{
		// Only the reference is dropped and the GameObject stays in the scene. The next GetPanel
		// for this name therefore instantiates a second copy.
		if( cachePanels.ContainsKey( name ) )
		{
			cachePanels.Remove( name );
			return true;
		}
		return false;
	}
	/// <summary>
	/// Refresh all panels.
	/// </summary>
	public static void RefreshAllPanel()
	{
		// FindObjectsOfType returns only active objects, so inactive panels are not refreshed.
		var panels = GameObject.FindObjectsOfType (typeof(UIPanel));
		foreach (UIPanel panel in panels)
		{
			panel.Refresh();
		}
	}
}
