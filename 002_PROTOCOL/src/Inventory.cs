using System.Collections.Generic;

/// <summary>
/// The items the user holds, as the server sends them: one entry per item kind and level with its
/// count.
/// </summary>
public class Inventory : NrTSingleton<Inventory>
{
	List<Item> _items = new List<Item>();

	Inventory()
	{
	}

	public void Clear()
	{
		_items.Clear();
	}

	public void SetItem(int kind, int level, int num)
	{
		Item item = GetItem(kind, level);
		if (null == item)
		{
			_items.Add(new Item(kind, level, num));
		}
		else
		{
			item.num = num;
		}
	}

	public void SetItemNum(int kind, int level, int num)
	{
		SetItem(kind, level, num);
	}

	/// <summary> The entry of this kind and level, or null. </summary>
	public Item GetItem(int kind, int level)
	{
		foreach (Item item in _items)
		{
			if (item.kind == kind && item.level == level)
				return item;
		}
		return null;
	}

	public int GetItemNum(int kind, int level)
	{
		Item item = GetItem(kind, level);
		return (null == item) ? 0 : item.num;
	}

	/// <summary> The highest level held of this kind, the first level when none is held (its callers read the kind's table row at it). </summary>
	public int GetItemLevel(int kind)
	{
		int level = 1;
		foreach (Item item in _items)
		{
			if (item.kind == kind && item.level > level)
				level = item.level;
		}
		return level;
	}

	/// <summary> How many of this kind are held, at all levels. </summary>
	public int GetItemKindNum(int kind)
	{
		int num = 0;
		foreach (Item item in _items)
		{
			if (item.kind == kind)
				num += item.num;
		}
		return num;
	}

	public List<Item> GetItems()
	{
		return _items;
	}
}
