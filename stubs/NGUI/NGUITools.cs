// Stand-in for NGUI's NGUITools: helpers for adding children, switching objects on and off, finding
// components above an object, the sound volume and the clipboard (held here; there is no system
// clipboard).
using UnityEngine;

/// <summary>
/// Helpers that parent new instances, switch objects on and off, find components and cameras by
/// layer, size a widget's box collider, and hold the volume and clipboard values.
/// </summary>
public static class NGUITools
{
	static float mGlobalVolume = 1f;

	/// <summary>
	/// Here the volume is kept only in memory and starts at 1 on each run, whereas NGUI loads it
	/// from PlayerPrefs and saves it there when it changes.
	/// </summary>
	public static float soundVolume
	{
		get { return mGlobalVolume; }
		set { mGlobalVolume = value; }
	}

	public static string clipboard { get; set; }

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null)
		{
			Attach(parent, go);
		}
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null)
		{
			return;
		}
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null)
		{
			return null;
		}
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
		{
			box = go.AddComponent<BoxCollider>();
		}
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector2 po = NGUIMath.GetPivotOffset(w.pivot);
			box.center = new Vector3((0.5f - po.x) * w.width, (0.5f - po.y) * w.height, 0f);
			box.size = new Vector3(w.width, w.height, 0f);
		}
		return box;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = (Camera)o;
			if ((cam.cullingMask & layerMask) != 0)
			{
				return cam;
			}
		}
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	// The nearest object above that has one; blank art that has none above makes one up on the first.
	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			if (t.gameObject.FindComponent(typeof(T)) != null)
			{
				return (T)t.gameObject.FindComponent(typeof(T));
			}
		}
		return trans == null ? null : trans.GetComponent<T>();
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			t.GetChild(i).gameObject.SetActive(state);
		}
	}
}
