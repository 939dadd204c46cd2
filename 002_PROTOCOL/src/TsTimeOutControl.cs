using UnityEngine;

/// <summary>
/// Calls back once after a time: SetTimeOut arms it, Update counts the time down and fires it,
/// ManualTimeOut fires it at once. Once fired the component removes itself.
/// </summary>
public class TsTimeOutControl : MonoBehaviour
{
	public delegate void OnTimeOut(object param);

	private float _remainTime;
	private OnTimeOut _onTimeOut;
	private object _param;

	public void SetTimeOut(float timeOut, OnTimeOut onTimeOut, object param)
	{
		_remainTime = timeOut;
		_onTimeOut = onTimeOut;
		_param = param;
	}

	public void ManualTimeOut()
	{
		OnTimeOut onTimeOut = _onTimeOut;
		_onTimeOut = null;
		if (onTimeOut != null)
		{
			onTimeOut(_param);
		}
		Destroy(this);
	}

	void Update()
	{
		if (_onTimeOut == null)
			return;

		_remainTime -= Time.deltaTime;
		if (_remainTime <= 0f)
		{
			ManualTimeOut();
		}
	}
}
