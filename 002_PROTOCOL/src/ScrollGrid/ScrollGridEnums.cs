/*
 * Layout direction, data-change kind and scroll direction codes for a scrolling grid;
 * SCROLL_DIR.NOT marks no movement.
 */
namespace ScrollGrid
{
	public enum Arrangement
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public enum RESET_SORT
	{
		ADD_DATA = 0,
		REMOVE_dATA = 1,
	}

	public enum SCROLL_DIR
	{
		RIGHT = 0,
		LEFT = 1,
		UP = 2,
		DOWN = 3,
		NOT = 4,
	}
}
