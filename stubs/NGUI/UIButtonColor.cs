// Stand-in for NGUI's UIButtonColor: a control that tints its widget by state; with nothing drawn it
// holds only the colours.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Disabled,
	}

	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	protected Color mDefaultColor = Color.white;

	public Color defaultColor
	{
		get { return mDefaultColor; }
		set { mDefaultColor = value; }
	}

	public virtual void SetState(State state, bool instant)
	{
	}
}
