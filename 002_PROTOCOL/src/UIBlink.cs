using UnityEngine;

/// <summary>
/// Makes the widget it is on fade in and out while enabled; disabling it leaves the widget fully
/// shown.
/// </summary>
public class UIBlink : MonoBehaviour
{
	[SerializeField]
	float _blinkTime = 0.5f;

	UIWidget _widget;

	void Update()
	{
		if (null == _widget)
		{
			_widget = GetComponent<UIWidget>();
			if (null == _widget)
				return;
		}
		float t = (Time.time / _blinkTime) % 2f;
		_widget.alpha = (t > 1f) ? 2f - t : t;
	}

	void OnDisable()
	{
		if (null != _widget)
		{
			_widget.alpha = 1f;
		}
	}
}
