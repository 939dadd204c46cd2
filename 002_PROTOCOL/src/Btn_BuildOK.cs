using UnityEngine;

/// <summary>
/// The head-up "building/Btn_BuildOK" over a building being placed: its OK button is enabled only
/// where the building may stand.
/// </summary>
public class Btn_BuildOK : MonoBehaviour
{
	UIButton _button;

	public void SetButton(bool enable)
	{
		if (null == _button)
		{
			_button = GetComponentInChildren<UIButton>();
			if (null == _button)
				return;
		}
		_button.isEnabled = enable;
	}
}
