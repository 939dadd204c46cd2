// Stand-in for NGUI's UIPlaySound: the sound a control plays on its trigger; there is no audio here,
// so it only holds the clip and the trigger.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
}
