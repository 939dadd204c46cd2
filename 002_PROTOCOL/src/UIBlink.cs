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
		_widget.alpha = Mathf.PingPong(Time.time / _blinkTime, 1f);
	}

	void OnDisable()
	{
		if (null != _widget)
		{
			_widget.alpha = 1f;
		}
	}
}
