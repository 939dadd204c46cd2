using UnityEngine;
using System.Globalization;

/// <summary>
/// 숫자 라벨 애니메이션의 공통 부분: the label's number before and after a change, the comma of
/// numbers from 10000 up, and the loop and end sounds.
/// </summary>
public abstract class UILabelAnimationBase : MonoBehaviour
{
	protected enum STATE
	{
		WAIT,
		DIRECTION,
	}

	protected UILabel _label;
	protected string _prevValue;
	protected string _nextValue;
	protected STATE _currentState;
	protected string _directionCoroutineName;

	[SerializeField]
	protected string _loopSoundPath = string.Empty;
	[SerializeField]
	protected string _endSoundPath = string.Empty;

	AudioSource _loopSource;
	AudioSource _endSource;

	/// <summary> Whether the text without commas is a whole number. </summary>
	protected bool IsTextParseIntAvaliable(string text)
	{
		long value;
		return long.TryParse(PureValue(text), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
	}

	/// <summary> The text without its commas. </summary>
	protected string PureValue(string text)
	{
		return text.Replace(",", string.Empty);
	}

	protected bool IsTextChange()
	{
		return PureValue(_label.text) != _prevValue;
	}

	protected void AddCommaProcess()
	{
		_label.text = AddComma(_label.text);
	}

	/// <summary> 10000 이상이면 천 단위 콤마를 넣는다. </summary>
	protected string AddComma(string text)
	{
		long value;
		if (!long.TryParse(PureValue(text), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
			return text;

		if (value < 10000)
			return value.ToString(CultureInfo.InvariantCulture);

		return value.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary> Puts a random digit in each place of the coming value. </summary>
	protected void LabelChangeRandom()
	{
		char[] digits = _nextValue.ToCharArray();
		for (int i = 0; i < digits.Length; ++i)
		{
			if (char.IsDigit(digits[i]))
			{
				digits[i] = (char)('0' + Random.Range(0, 10));
			}
		}
		_label.text = new string(digits);
	}

	protected bool IsDirectionTimeOver(float directionStartTime, float directionTime)
	{
		return Time.realtimeSinceStartup - directionStartTime >= directionTime;
	}

	protected void PlayLoopSound()
	{
		if (string.IsNullOrEmpty(_loopSoundPath))
			return;

		if (null == _loopSource)
		{
			_loopSource = gameObject.AddComponent<AudioSource>();
			UILabelAniAudioSetter.AudioSetting(_loopSource, _loopSoundPath);
			_loopSource.loop = true;
		}
		_loopSource.Play();
	}

	protected void StopLoopSound()
	{
		if (null != _loopSource)
		{
			_loopSource.Stop();
		}
	}

	protected void PlayEndSound()
	{
		if (string.IsNullOrEmpty(_endSoundPath))
			return;

		if (null == _endSource)
		{
			_endSource = gameObject.AddComponent<AudioSource>();
			UILabelAniAudioSetter.AudioSetting(_endSource, _endSoundPath);
		}
		_endSource.Play();
	}
}
