// Stand-in for NGUI's UIButton: a click (UICamera sends "OnClick"; from code,
// gameObject.SendMessage("OnClick")) runs the onClick delegates with UIButton.current set to the
// button, while the button is enabled. ButtonOptions are the game's own button kinds added to
// NGUI's UIButton.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
	public enum ButtonOptions
	{
		None,
		Normal,
		Disable,
		PlaySoundEffect,
		State_PlaySound,
		Radio,
		Check,
		NewType,
		StayFocus,
	}

	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	string mNormalSprite;

	bool mIsEnabled = true;

	public virtual bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set { mNormalSprite = value; }
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			// A handler's exception (the engine logs it) leaves the next click free.
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}
