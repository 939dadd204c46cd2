// Stand-in for NGUI's UIScrollView: content that scrolls inside its panel. Keeping the content
// inside the panel moves it at once.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragFinished;

	protected bool mPressed;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical; }
	}

	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
	}

	/// <summary>
	/// The body is empty here, so the content stays where it is. NGUI's ResetPosition moves it back
	/// to the starting position that contentPivot sets.
	/// </summary>
	public void ResetPosition()
	{
	}

	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null)
		{
			return false;
		}
		Bounds b = bounds;
		Vector3 constraint = p.CalculateConstrainOffset(b.min, b.max);
		if (movement == Movement.Horizontal)
		{
			constraint.y = 0f;
		}
		else if (movement == Movement.Vertical)
		{
			constraint.x = 0f;
		}
		if (constraint.sqrMagnitude > 0.1f)
		{
			transform.localPosition += constraint;
			p.clipOffset -= new Vector2(constraint.x, constraint.y);
			return true;
		}
		return false;
	}
}
