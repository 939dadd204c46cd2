// Stand-in for NGUI's UIButtonMessage: on a click, when its trigger is OnClick, it sends functionName
// to the target object, or to its own object when there is none (there is no pointer here to press
// or release it).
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
