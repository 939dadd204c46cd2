/*
 * Checks that DirChecker reads the scroll direction from how the grid's parent panel moved between
 * updates, on the axis that its arrangement gives.
 */
using ScrollGrid;
using UnityEngine;
using Xunit;

public class ScrollGridTests
{
	[Fact]
	public void ThePanelsMoveGivesTheScrollDirectionByTheGridsArrangement()
	{
		GameObject panel = new GameObject( "Panel" );
		panel.AddComponent<UIPanel>();
		GameObject grid = new GameObject( "Grid" );
		grid.transform.parent = panel.transform;

		SerializeInfo vertical = new SerializeInfo();
		vertical.arrangement = Arrangement.Vertical;
		DirChecker checker = new DirChecker( grid, vertical );
		checker.Update();
		// No move since construction gives NOT. Then y rising from 0 to 10 gives UP, and falling
		// to 5 gives DOWN with UP kept as the previous direction.
		Assert.Equal( SCROLL_DIR.NOT, checker._CurrentScrollDir );

		panel.transform.localPosition = new Vector3( 0f, 10f, 0f );
		checker.Update();
		Assert.Equal( SCROLL_DIR.UP, checker._CurrentScrollDir );

		panel.transform.localPosition = new Vector3( 0f, 5f, 0f );
		checker.Update();
		Assert.Equal( SCROLL_DIR.DOWN, checker._CurrentScrollDir );
		Assert.Equal( SCROLL_DIR.UP, checker._PrevScrollDir );

		SerializeInfo horizontal = new SerializeInfo();
		horizontal.arrangement = Arrangement.Horizontal;
		checker = new DirChecker( grid, horizontal );
		// The new checker starts from the panel's position at its construction, (0, 5), so moving
		// x to -10 gives LEFT and moving back to 0 gives RIGHT.
		panel.transform.localPosition = new Vector3( -10f, 5f, 0f );
		checker.Update();
		Assert.Equal( SCROLL_DIR.LEFT, checker._CurrentScrollDir );
		panel.transform.localPosition = new Vector3( 0f, 5f, 0f );
		checker.Update();
		Assert.Equal( SCROLL_DIR.RIGHT, checker._CurrentScrollDir );
	}
}
