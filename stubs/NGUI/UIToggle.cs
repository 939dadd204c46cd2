// Stand-in for NGUI's UIToggle: a check box. A click (UICamera sends "OnClick"; from code,
// gameObject.SendMessage("OnClick")) flips value; a change of value runs the onChange delegates with
// UIToggle.current set to the toggle. Until Start, value sets only the starting state. option,
// ToggleOptions and _RecentState (whether the last change came from a click) are the game's own
// additions to NGUI's UIToggle. Toggles of one group (a group other than 0) are radio buttons: one
// turned on turns the group's other enabled toggles off, and one that is on is not turned off by a
// click or a value (unless optionCanBeNone).
using System.Collections.Generic;

public class UIToggle : UIWidgetContainer
{
	public enum ToggleOptions
	{
		Normal,
		Selectable,
		UnSelectable,
		Transitivity,
		NewType,
	}

	public enum TOGGLE_RECENT_STATE
	{
		BY_SCRIPT,
		BY_USER,
	}

	public static UIToggle current;

	static List<UIToggle> list = new List<UIToggle>();

	public int group;

	public bool startsActive;
	public bool instantTween;
	public bool optionCanBeNone;
	public ToggleOptions option = ToggleOptions.Normal;
	public TOGGLE_RECENT_STATE _RecentState = TOGGLE_RECENT_STATE.BY_SCRIPT;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			_RecentState = TOGGLE_RECENT_STATE.BY_SCRIPT;
			Switch(value);
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		if (mStarted)
		{
			return;
		}
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled)
		{
			_RecentState = TOGGLE_RECENT_STATE.BY_USER;
			Switch(!value);
		}
	}

	void Switch(bool state)
	{
		if (group != 0 && mStarted)
		{
			if (!state && !optionCanBeNone)
			{
				return;
			}
			foreach (UIToggle other in list.ToArray())
			{
				if (state && other != this && other.group == group)
				{
					other.Set(false);
				}
			}
		}
		Set(state);
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
		}
		else if (mIsActive != state)
		{
			mIsActive = state;
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}
}
