namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// The first obstacle on a found path: the battle id of the unit that blocks it and its cell.
	/// </summary>
	public struct ObstacleInfo
	{
		public int battleID;
		public Point coord;

		public ObstacleInfo(int battleID, Point coord)
		{
			this.battleID = battleID;
			this.coord = coord;
		}
	}
}
