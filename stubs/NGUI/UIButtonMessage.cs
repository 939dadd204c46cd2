// Stand-in for NGUI's UIButtonMessage: on a click, a press or a release (OnPress(true/false)), when
// its trigger names it, it sends functionName to the target object, or to its own object when there
// is none.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Send();
		}
	}

	void OnPress(bool isPressed)
	{
		if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease))
		{
			Send();
		}
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		if (target == null)
		{
			target = gameObject;
		}
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
