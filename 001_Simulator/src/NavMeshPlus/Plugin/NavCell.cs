namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// The nav grid cell flags the territory map tests on a GridCell.
	/// </summary>
	public static class NavCell
	{
		public enum NavCellFlag : ushort
		{
			/// <summary>
			/// A warp cell, where obstacles are ignored (NavGridService.TERRAIN_MASK_WARP).
			/// </summary>
			Obstacle_TriangleSkip = NavGridService.TERRAIN_MASK_WARP,
		}
	}
}
