// Stand-in for the iTween animation plug-in (a component while a tween runs). There is no animation
// here: each tween sets its end value at once and then sends its "oncomplete" message (to
// "oncompletetarget", or to the tweened object, with "oncompleteparams"), as iTween does when a
// tween ends.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutQuad,
		easeOutElastic,
		spring,
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		target.transform.position = position;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		if (args.Contains("position"))
		{
			Vector3 position = ToVector3(args["position"], IsLocal(args));
			if (IsLocal(args))
			{
				target.transform.localPosition = position;
			}
			else
			{
				target.transform.position = position;
			}
		}
		Complete(target, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		if (args.Contains("scale"))
		{
			Transform scale = args["scale"] as Transform;
			target.transform.localScale = scale != null ? scale.localScale : (Vector3)args["scale"];
		}
		Complete(target, args);
	}

	/// <summary>The scale in args is where the tween starts; it ends at the object's own scale, which therefore stays.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Complete(target, args);
	}

	/// <summary>A shake ends where it started.</summary>
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		if (args.Contains("rotation"))
		{
			Transform rotation = args["rotation"] as Transform;
			Vector3 euler = rotation != null ? rotation.eulerAngles : (Vector3)args["rotation"];
			if (IsLocal(args))
			{
				target.transform.localEulerAngles = euler;
			}
			else
			{
				target.transform.eulerAngles = euler;
			}
		}
		Complete(target, args);
	}

	public static void RotateAdd(GameObject target, Vector3 amount, float time)
	{
		target.transform.Rotate(amount);
	}

	public static void LookTo(GameObject target, Vector3 looktarget, float time)
	{
		target.transform.LookAt(looktarget);
	}

	public static void Stop(GameObject target)
	{
	}

	public static void Resume(GameObject target)
	{
	}

	static bool IsLocal(Hashtable args)
	{
		return args.Contains("islocal") && (bool)args["islocal"];
	}

	static Vector3 ToVector3(object value, bool local)
	{
		Transform t = value as Transform;
		if (t != null)
		{
			return local ? t.localPosition : t.position;
		}
		return (Vector3)value;
	}

	static void Complete(GameObject target, Hashtable args)
	{
		string method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject receiver = args["oncompletetarget"] as GameObject;
		if (receiver == null)
		{
			receiver = target;
		}
		receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}
}
