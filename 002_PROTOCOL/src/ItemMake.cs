using System.Collections.Generic;
using BaseTable;

/// <summary>
/// The player's item making as the game server reports it: the order sheets (recipes) of the
/// market and of the secret market, the pharmacy's goods, how many of each item were made today,
/// the item in work and the items waiting (a CWaitQue). A recipe has up to three materials; a
/// material kind of 0 or less is an empty slot.
/// </summary>
public class ItemMake : NrTSingleton<ItemMake>
{
	public List<ItemRecipe> market_order_sheet = new List<ItemRecipe>();
	public List<ItemRecipe> scretemarket_order_sheet = new List<ItemRecipe>();
	public List<NrItemInfo> pharmacy_item_sells = new List<NrItemInfo>();

	private Dictionary<int, int> daily_item_make_count = new Dictionary<int, int>();
	private CWaitQue itemWaitQue = new CWaitQue();

	private long workIDX = 0;
	private long workUID = 0;
	private int workKind = 0;
	private long workCompleteTime = 0;

	private ItemMake()
	{
	}

	//--------------------------------------------------------------------------
	// Order sheets
	//--------------------------------------------------------------------------

	public ItemRecipe get_market_odersheet( int kind, int level )
	{
		return FindOrderSheet( market_order_sheet, kind, level );
	}

	public ItemRecipe get_secret_market_odersheet( int kind, int level )
	{
		return FindOrderSheet( scretemarket_order_sheet, kind, level );
	}

	private static ItemRecipe FindOrderSheet( List<ItemRecipe> sheets, int kind, int level )
	{
		foreach ( ItemRecipe recipe in sheets )
		{
			if ( recipe.item_kind == kind && recipe.item_level == level )
				return recipe;
		}
		return null;
	}

	public void sort_market_odersheet()
	{
		market_order_sheet.Sort( CompareOrderSheet );
	}

	public void sort_secret_market_odersheet()
	{
		scretemarket_order_sheet.Sort( CompareOrderSheet );
	}

	/// <summary>
	/// By the items' SORT column, then kind and level; an item the table lacks goes last.
	/// </summary>
	private static int CompareOrderSheet( ItemRecipe a, ItemRecipe b )
	{
		NrItemInfo infoA = NrTSingleton<TableItem>.Instance.Get( a.item_kind, a.item_level );
		NrItemInfo infoB = NrTSingleton<TableItem>.Instance.Get( b.item_kind, b.item_level );
		int sortA = ( infoA == null ) ? int.MaxValue : infoA.SORT;
		int sortB = ( infoB == null ) ? int.MaxValue : infoB.SORT;

		if ( sortA != sortB )
			return sortA.CompareTo( sortB );
		if ( a.item_kind != b.item_kind )
			return a.item_kind.CompareTo( b.item_kind );
		return a.item_level.CompareTo( b.item_level );
	}

	/// <summary>
	/// Whether the inventory holds less of the recipe's material in slot than num items need.
	/// </summary>
	private static bool IsLack( ItemRecipe recipe, int slot, int num )
	{
		int kind = recipe.recipe_kind[slot];
		if ( kind <= 0 )
			return false;

		return NrTSingleton<Inventory>.Instance.GetItemNum( kind, 1 ) < recipe.recipe_num[slot] * num;
	}

	/// <summary>
	/// num items of the market's recipe can be made when none of its three materials is short;
	/// the out flags tell which are. An item without a market recipe cannot be made.
	/// </summary>
	public bool CanMakeItem( int kind, int level, int num, out bool bFirstLack, out bool bSecondLack, out bool bThirdLack )
	{
		ItemRecipe recipe = get_market_odersheet( kind, level );
		if ( recipe == null )
		{
			bFirstLack = bSecondLack = bThirdLack = true;
			return false;
		}

		bFirstLack = IsLack( recipe, 0, num );
		bSecondLack = IsLack( recipe, 1, num );
		bThirdLack = IsLack( recipe, 2, num );

		return !bFirstLack && !bSecondLack && !bThirdLack;
	}

	/// <summary>
	/// num items of the secret market's recipe can be made with every material there, gold (rice)
	/// for the item's COST_GOLD each, and the item at that level in the item table.
	/// </summary>
	public bool CanMakeItem_SecretMarket( int kind, int level, int num, out bool is_enough_ing, out bool is_enough_gold, out bool level_cond )
	{
		ItemRecipe recipe = get_secret_market_odersheet( kind, level );
		NrItemInfo info = NrTSingleton<TableItem>.Instance.Get( kind, level );

		is_enough_ing = recipe != null && !IsLack( recipe, 0, num ) && !IsLack( recipe, 1, num ) && !IsLack( recipe, 2, num );
		level_cond = info != null;
		is_enough_gold = info != null && NrTSingleton<CTerritory>.Instance.GetRice() >= info.COST_GOLD * num;

		return is_enough_ing && is_enough_gold && level_cond;
	}

	//--------------------------------------------------------------------------
	// Made today
	//--------------------------------------------------------------------------

	public void set_daily_item_make_count( int kind, int count )
	{
		daily_item_make_count[kind] = count;
	}

	public int get_daily_item_make_count( int kind )
	{
		int count = 0;
		daily_item_make_count.TryGetValue( kind, out count );
		return count;
	}

	public void clear_daily_item_make_count()
	{
		daily_item_make_count.Clear();
	}

	//--------------------------------------------------------------------------
	// The item in work and the waiting ones
	//--------------------------------------------------------------------------

	public void SetWork( long idx, long uid, int kind, long completeTime )
	{
		workIDX = idx;
		workUID = uid;
		workKind = kind;
		workCompleteTime = completeTime;
	}

	public void WorkClear()
	{
		SetWork( 0, 0, 0, 0 );
	}

	public bool IsWorkCreateItem( int kind )
	{
		return workKind != 0 && workKind == kind;
	}

	/// <summary>
	/// Seconds until the item in work is done; 0 with none in work.
	/// </summary>
	public long GetWorkRemainTime()
	{
		if ( workKind == 0 )
			return 0;

		long remain = workCompleteTime - PublicMethod.time();
		return ( remain > 0 ) ? remain : 0;
	}

	/// <summary>
	/// The item in work: the part of its CRAFT_TIME done (0 to 1), its kind and the seconds left.
	/// All stay as they are with no item in work.
	/// </summary>
	public void GetWorkInfo( ref float time_ratio, ref int kind, ref long remaintime )
	{
		if ( workKind == 0 )
			return;

		kind = workKind;
		remaintime = GetWorkRemainTime();

		NrItemInfo info = NrTSingleton<TableItem>.Instance.Get( workKind, NrTSingleton<Inventory>.Instance.GetItemLevel( workKind ) );
		if ( info != null && info.CRAFT_TIME > 0 )
			time_ratio = UnityEngine.Mathf.Clamp01( 1f - (float)remaintime / (float)info.CRAFT_TIME );
	}

	public void SetItemWaitQue( int kind, int count, long firstRegTime )
	{
		itemWaitQue.AddQue( kind, (short)count, firstRegTime );
	}

	public void RemoveItemWaitQue( int kind )
	{
		itemWaitQue.RemoveQue( kind );
	}

	public void RemoveItemWaitCount( int kind, int count )
	{
		itemWaitQue.RemoveQue( kind, (short)count );
	}

	public CWaitQue GetItemWaitQue()
	{
		return itemWaitQue;
	}
}
