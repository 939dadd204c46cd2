// Stand-in for NGUI's UIEventTrigger: runs its delegate lists when its object is hovered, pressed or
// released (UICamera sends "OnHover" and "OnPress"), with UIEventTrigger.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onHoverOut = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnHover(bool isOver)
	{
		Run(isOver ? onHoverOver : onHoverOut);
	}

	void OnPress(bool pressed)
	{
		Run(pressed ? onPress : onRelease);
	}

	void Run(List<EventDelegate> list)
	{
		if (current != null)
		{
			return;
		}
		current = this;
		EventDelegate.Execute(list);
		current = null;
	}
}
