/*
 * Counts a UILabel's number toward its new value. Update spots a change while waiting and starts
 * StepByStepNumber, which writes intermediate values and then returns the label to waiting.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 숫자가 바뀌면 이전 값에서 새 값까지 한 단계씩 올라가거나 내려가는 애니메이션
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UILabelStepByStepAni : UILabelAnimationBase
{
	/// <summary>
	/// 전체 시간
	/// </summary>
	[SerializeField]
	float _stepTime = 1.0f;
	/// <summary>
	/// 단계 수
	/// </summary>
	[SerializeField]
	int _stepCount = 10;

	void Awake()
	{
		_label = GetComponent<UILabel>();
		_prevValue = string.Empty;
		_nextValue = string.Empty;
		_currentState = STATE.WAIT;
		// StartCoroutine finds the coroutine by this string, so the string must match the method's
		// name.
		_directionCoroutineName = "StepByStepNumber";
	}

	void Update()
	{
		// While counting, the coroutine's own text writes must not be taken as new changes.
		if (_currentState == STATE.DIRECTION)
		{
			return;
		}
		if (IsTextParseIntAvaliable(_label.text) == false)
		{
			return;
		}
		AddCommaProcess();

		if (IsTextChange() == false)
		{
			return;
		}
		_currentState = STATE.DIRECTION;
		_nextValue = PureValue(_label.text);
		PlayLoopSound();
		StartCoroutine(_directionCoroutineName);
	}

	IEnumerator StepByStepNumber()
	{
		long from = 0;
		long.TryParse(_prevValue, out from);
		long to = long.Parse(_nextValue);

		for (int step = 1; step < _stepCount; ++step)
		{
			// From 0 to 1000 with 10 steps, this shows 100 through 900, each held for
			// _stepTime/_stepCount. With 1 step or fewer, the final value shows at once.
			long value = from + (to - from) * step / _stepCount;
			_label.text = AddComma(value.ToString());
			yield return new WaitForSeconds(_stepTime / _stepCount);
		}

		_label.text = _nextValue;
		_prevValue = PureValue(_label.text);
		_label.text = AddComma(_label.text);
		_currentState = STATE.WAIT;
		StopLoopSound();
		PlayEndSound();
	}
}
