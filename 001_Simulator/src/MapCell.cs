using NavMeshPlus.Plugin;

/// <summary>
/// One cell of the battle map: its tile attributes (ATB, MAPCELLATB bits), whether a building
/// blocks it, and the nav grid cell under it (null outside the nav grid).
/// </summary>
public class MapCell
{
	/// <summary>
	/// The tile attribute bits, the same values as MAPCELLATB.
	/// </summary>
	public enum eCELLATB
	{
		CELLATB_NONE = MAPCELLATB.CELLATB_NONE,
		CELLATB_BUILD_LAND = MAPCELLATB.CELLATB_BUILD_LAND,
		CELLATB_WATER = MAPCELLATB.CELLATB_WATER,
		CELLATB_BUFF_OBJECT = MAPCELLATB.CELLATB_BUFF_OBJECT,
		CELLATB_WALLFLOOR = MAPCELLATB.CELLATB_WALLFLOOR,
		CELLATB_DEFENSETOWER = MAPCELLATB.CELLATB_DEFENSETOWER,
		CELLATB_UNITDROPLIMIT = MAPCELLATB.CELLATB_UNITDROPLIMIT,
		CELLATB_STREET = MAPCELLATB.CELLATB_STREET,
		CELLATB_IGNOREOBSTACLE = MAPCELLATB.CELLATB_IGNOREOBSTACLE,
		CELLATB_FOREST = MAPCELLATB.CELLATB_FOREST,
		CELLATB_RICE = MAPCELLATB.CELLATB_RICE,
		CELLATB_NOFLY_ZONE = MAPCELLATB.CELLATB_NOFLY_ZONE,
		CELLATB_MOAT = MAPCELLATB.CELLATB_MOAT,
		CELLATB_BRRICADE = MAPCELLATB.CELLATB_BRRICADE,
		CELLATB_BLOCK = MAPCELLATB.CELLATB_BLOCK,
		// The names the territory's map and buildings use for the same bits.
		CELL_WALL = CELLATB_WALLFLOOR,
		WALL = CELLATB_WALLFLOOR,
		MOAT = CELLATB_MOAT,
		// The cells a building may take: the tile files' building land.
		ATB_BLOCK = CELLATB_BUILD_LAND,
		ATB_ROAD = CELLATB_STREET,
		CELL_INSIDE = CELLATB_UNITDROPLIMIT,
		CELL_OUTSIDE = CELLATB_BUILD_LAND,
		CELL_CAN_BUILDING_FIELD = CELLATB_BUILD_LAND,
		CELL_EMPTY = CELLATB_MOAT,
		/// <summary>
		/// The territory's marks that no bit of the tile files carries: IsATB is false for them.
		/// </summary>
		CELL_HIDE = 1 << 16,
		ATB_OBSTACLE = 1 << 17,
		// The cells only towers may take: the wall's edge (the tile files' defence-tower bit).
		ATB_BONBULDINGABLE = CELLATB_DEFENSETOWER,
		ATB_RNG_ATTACK = 1 << 19,
		ATB_GATE = 1 << 20,
	}

	public int X;
	public int Y;
	public ushort ATB;
	public bool Block;
	public bool Barricade;
	public GridCell gridCell;

	public MapCell(int x, int y)
	{
		X = x;
		Y = y;
	}

	public void Init()
	{
		ATB = 0;
		Block = false;
		gridCell = null;
	}

	/// <summary>
	/// True when the cell has the attribute, in its own tile attributes or in the nav grid cell's
	/// terrain mask.
	/// </summary>
	public bool IsATB(eCELLATB atb)
	{
		if ((ATB & (int)atb) != 0)
			return true;
		return gridCell != null && gridCell.GetFlagMask((int)atb);
	}

	/// <summary>
	/// True inside the castle (a cell marked inside).
	/// </summary>
	public bool IsInside()
	{
		return !IsBattleOutside();
	}

	/// <summary>
	/// True inside the castle or on its wall floor.
	/// </summary>
	public bool IsBattleInsideWithWall()
	{
		return IsInside() || IsATB(eCELLATB.CELLATB_WALLFLOOR);
	}

	/// <summary>
	/// True outside the castle (a cell not marked inside).
	/// </summary>
	public bool IsBattleOutside()
	{
		return gridCell == null || !gridCell.GetFlagMask(NavGridService.TERRAIN_MASK_INSIDE);
	}
}
