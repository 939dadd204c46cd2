/*
 * Shows or hides a UI object named by a slash-separated path. The first segment names a UIForm,
 * and each later segment is a direct child of the object before it. The change happens once in
 * Init, and the action then ends.
 */
using UnityEngine;

/// <summary>
/// 이벤트를 통해 패널을 활성화 비활성화 시키는 액션
/// </summary>
public class Acton_UISetActive : EventTriggerSystem.Action
{
	/// <summary>
	/// 활성화 시킬 UI
	/// </summary>
	public string PanelName = string.Empty;
	public bool isShow = false;

	public override void OnDeActive()
	{
	}

	public override void Init()
	{
		Transform uiObj = null;
		// For example, "Main/Top/Button" finds form Main, then its child Top, then Top's child
		// Button.
		string[] arrString = PanelName.Split('/');

		if (arrString != null)
		{
			UIForm obj = UIFormManager.Instance.FindUIForm(arrString[0]);
			uiObj = obj.transform;
			for (int i = 1; i < arrString.Length; ++i)
			{
				Transform parent = uiObj;
				uiObj = NkUtil.GetChildNoRecursive(parent, arrString[i]);
			}
		}

		uiObj.gameObject.SetActive(isShow);
	}

	public override bool Execute()
	{
		return false;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format("{0} 창을 {1} 시킨다.", PanelName, isShow);
	}
}
