using UnityEngine;

/// <summary>
/// Types a label's text out a few characters at a time. OnEnable starts over with the label's
/// present text; OnClick shows the whole text at once.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class CustomTypewriterEffect : MonoBehaviour
{
	[SerializeField]
	int _charsPerSecond = 20;

	UILabel _label;
	string _fullText = string.Empty;
	float _offset;
	bool _isEnd = true;

	void OnEnable()
	{
		if (null == _label)
		{
			_label = GetComponent<UILabel>();
		}
		_fullText = _label.text;
		_offset = 0f;
		_isEnd = string.IsNullOrEmpty(_fullText);
		if (!_isEnd)
		{
			_label.text = string.Empty;
		}
	}

	void OnClick()
	{
		if (_isEnd)
			return;

		_label.text = _fullText;
		_isEnd = true;
	}

	void Update()
	{
		if (_isEnd)
			return;

		_offset += _charsPerSecond * Time.deltaTime;
		int length = Mathf.Min((int)_offset, _fullText.Length);
		_label.text = _fullText.Substring(0, length);
		if (length >= _fullText.Length)
		{
			_isEnd = true;
		}
	}

	/// <summary> Whether the whole text is shown. </summary>
	public bool IsTypewriteDirectionEnd()
	{
		return _isEnd;
	}
}
