// Stand-in for NGUI's UIInput: a text field (UIInput.selection is the one that has the focus).
// Setting value shows it on the label and runs the onChange delegates, with UIInput.current set to
// the field; there is no keyboard here, so the onSubmit delegates run only on Submit (a send
// button's UIButtonMessage). On blank art its
// label is a blank one.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum OnReturnKey
	{
		Default,
		Submit,
	}

	public static UIInput current;
	public static UIInput selection;

	UILabel mLabel;

	/// <summary>
	/// The label the field shows its text on; blank art (a placeholder) gives a blank one, as the
	/// prefab's field names its label.
	/// </summary>
	public UILabel label
	{
		get
		{
			if (mLabel == null && gameObject.IsPlaceholder)
			{
				mLabel = gameObject.GetComponent<UILabel>();
			}
			return mLabel;
		}
		set { mLabel = value; }
	}
	public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnReturnKey onReturnKey = OnReturnKey.Default;

	string mValue = string.Empty;
	string mDefaultText = string.Empty;

	/// <summary>
	/// The hint the label shows while the value is empty.
	/// </summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value;
			if (label != null && string.IsNullOrEmpty(mValue))
			{
				label.text = value;
			}
		}
	}

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null)
			{
				value = string.Empty;
			}
			if (mValue != value)
			{
				mValue = value;
				if (label != null)
				{
					label.text = value;
				}
				if (current == null)
				{
					current = this;
					EventDelegate.Execute(onChange);
					current = null;
				}
			}
		}
	}

	public void Submit()
	{
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onSubmit);
			current = null;
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value)
			{
				selection = this;
			}
			else if (selection == this)
			{
				selection = null;
			}
		}
	}
}
