using UnityEngine;

/// <summary>
/// Finds the controls of the battle's own UI objects by name.
/// </summary>
public class NUIManager : NrTSingleton<NUIManager>
{
	NUIManager()
	{
	}

	/// <summary>
	/// The T on the child named name anywhere below ui; with inChildren, the first T on that
	/// child or below it. Null when either is missing.
	/// </summary>
	public T UGUIGetChildControl<T>(GameObject ui, string name, bool inChildren = false) where T : Component
	{
		if (null == ui)
			return null;

		Transform child = NkUtil.GetChild(ui.transform, name);
		if (null == child)
			return null;

		return inChildren ? child.GetComponentInChildren<T>() : child.GetComponent<T>();
	}
}
