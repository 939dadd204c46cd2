/*
 * Loads item rows keyed by kind and level, parsing each row's recipe text into ingredient kind and
 * count pairs as the row is read. TableItem packs kind and level into one 64-bit key. While adding
 * it keeps two side lists: every distinct kind, and the kinds that have a non-empty recipe at any
 * level. Queries scan these structures to find items by type, by ingredient, or a craftable kind
 * by its code. Because NrItemInfo.SetData calls TableItem.ParseRecipe, the TableItem singleton is
 * used while rows are still being read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One recipe ingredient: the item kind required and how many of it.
	/// </summary>
	public class NrRecipeItemInfo
	{
		public int ItemKind;
		public int ItemNum;

		public NrRecipeItemInfo(int _itemkind, int _itemnum)
		{
			ItemKind = _itemkind;
			ItemNum = _itemnum;
		}
	}

	public class NrItemInfo : ValtaNix.ISetRow
	{
		public enum ATTACK_TYPE
		{
			NONE,
			VALUE,
			RATE,
		}
		public int ITEM_KIND;
		public string ITEM_CODE;
		public string ITEM_NAME_Type;
		public string ITEM_NAME_Idx;
		public string ITEM_NAME;
		public string ITEM_IMAGE;
		public int ITEM_LV;
		public string ITEM_TYPE;
		public string ITEM_TARGET;
		public string USE_TYPE;
		public int RANGE;
		public int ATTACKTYPE;						// 1 : VALUE , 2 : RATE
		public float ATTACKPOWER;
		public float HEALPOWER;
		public int SKILL1;
		public int SKILL2;
		public int SKILL3;
		public int STORAGE_LV;
		public int CRAFT_TIME;
		public int SORT;
		public int SKILL1_PARAM;
		public int SKILL2_PARAM;
		public int SKILL3_PARAM;
		public float COOL_TIME;
		public float DURATION;
		public string EXPLAIN_Type;
		public string EXPLAIN_Idx;
		public string EXPLAIN;
		public int UPGRADEBUILD_LV;
		public int UPGRADE_RICE;
		public int UPGRADE_TIME;
		public int COST_CASH;
		public int SELL_COUNT;
		public int BATTLEROOM_USE;
		public int COST_GOLD;
		public int MARKET_GOLD;
		public int MERCHANT_GOLD;
		public int Prob;
		public int GENERAL_EXP;
		public int SHOW_ITEM_LV;

		public List<NrRecipeItemInfo> Recipe;

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int usecolumn = 0;
			string recipe = string.Empty;
			row.GetColumn(usecolumn++, out ITEM_KIND);				   // 아이템 종류
			row.GetColumn(usecolumn++, out ITEM_CODE);				   // 이름
			// Codes are stored lower-cased.
			ITEM_CODE = ITEM_CODE.ToLower();
			row.GetColumn(usecolumn++, out ITEM_NAME_Type);
			row.GetColumn(usecolumn++, out ITEM_NAME_Idx);
			row.GetColumn(usecolumn++, out ITEM_NAME);
			row.GetColumn(usecolumn++, out ITEM_IMAGE);					// 그림이름
			row.GetColumn(usecolumn++, out ITEM_LV);						// XML파일이름 레벨
			row.GetColumn(usecolumn++, out ITEM_TYPE);					// 재료, 수확물
			row.GetColumn(usecolumn++, out ITEM_TARGET);					// 설치가능한 바닥(수장고)
			row.GetColumn(usecolumn++, out USE_TYPE);
			row.GetColumn(usecolumn++, out RANGE);
			row.GetColumn(usecolumn++, out ATTACKTYPE);						// 1 : VALUE , 2 : RATE
			row.GetColumn(usecolumn++, out ATTACKPOWER);						// 효과량
			row.GetColumn(usecolumn++, out HEALPOWER);
			row.GetColumn(usecolumn++, out SKILL1);
			row.GetColumn(usecolumn++, out SKILL2);
			row.GetColumn(usecolumn++, out SKILL3);
			row.GetColumn(usecolumn++, out STORAGE_LV);				// 해당광의 보관창고 필요 레벨
			row.GetColumn(usecolumn++, out CRAFT_TIME);				// 제조시간
			row.GetColumn(usecolumn++, out recipe);					// 조합법
			row.GetColumn(usecolumn++, out SORT);
			row.GetColumn(usecolumn++, out SKILL1_PARAM);
			row.GetColumn(usecolumn++, out SKILL2_PARAM);
			row.GetColumn(usecolumn++, out SKILL3_PARAM);
			row.GetColumn(usecolumn++, out COOL_TIME);
			row.GetColumn(usecolumn++, out DURATION);
			row.GetColumn(usecolumn++, out EXPLAIN_Type);
			row.GetColumn(usecolumn++, out EXPLAIN_Idx);
			row.GetColumn(usecolumn++, out EXPLAIN);
			// The column value just read is replaced by the text looked up from the type and index
			// columns, so the EXPLAIN column's own content is not kept.
			EXPLAIN = ValtaNix.NTextManager.Instance.GetText(EXPLAIN_Type, EXPLAIN_Idx, string.Empty);
			row.GetColumn(usecolumn++, out UPGRADEBUILD_LV);
			row.GetColumn(usecolumn++, out UPGRADE_RICE);
			row.GetColumn(usecolumn++, out UPGRADE_TIME);
			row.GetColumn(usecolumn++, out COST_CASH);
			row.GetColumn(usecolumn++, out SELL_COUNT);
			row.GetColumn(usecolumn++, out BATTLEROOM_USE);
			row.GetColumn(usecolumn++, out COST_GOLD);
			row.GetColumn(usecolumn++, out MARKET_GOLD);
			row.GetColumn(usecolumn++, out MERCHANT_GOLD);
			row.GetColumn(usecolumn++, out Prob);
			// Skips one column between Prob and GENERAL_EXP without reading it.
			usecolumn++;
			row.GetColumn(usecolumn++, out GENERAL_EXP);
			row.GetColumn(usecolumn++, out SHOW_ITEM_LV);
			// ParseRecipe always returns a list, possibly empty, so Recipe is never null after
			// SetData.
			Recipe = NrTSingleton<TableItem>.Instance.ParseRecipe(recipe);
		}

		public object Clone()
		{
			// MemberwiseClone copies the fields shallowly. Recipe is then given its own list, so
			// adding or removing ingredients on the clone leaves the original alone, though both
			// lists share the same NrRecipeItemInfo objects.
			NrItemInfo newitem = (NrItemInfo)this.MemberwiseClone();
			if (Recipe != null) newitem.Recipe = new List<NrRecipeItemInfo>(Recipe);
			return newitem;
		}

	}

	public class TableItem : NrTSingleton<TableItem>, ValtaNix.ITable
	{
		private Dictionary<long, NrItemInfo> itemtable = new Dictionary<long, NrItemInfo>();
		private List<int> ItemKinds = new List<int>();
		private List<int> craftablekinds = new List<int>();

		public Dictionary<long, NrItemInfo> ItemTable
		{
			get { return itemtable; }
		}

		private TableItem() { }

		public bool Initialize()
		{
			return true;
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrItemInfo drd = (isr as NrItemInfo);
			if (drd != null)
			{
				AddItemInfo(drd.ITEM_KIND, drd.ITEM_LV, drd);
			}
			else
			{
				MPLOG.LogError("NrItemInfo cast error!");
			}
		}

		private long MAKE_KEY(int kind, int level)
		{
			// Kind fills the upper 32 bits and level the lower 32 bits; for kind 5 and level 2 the
			// key is 5 × 2^32 + 2 = 21474836482. This layout holds for non-negative levels.
			long temp = (long)kind << 32 | (long)level;
			return temp;
		}

		public void AddItemInfo(int kind, int level, NrItemInfo info)
		{
			long key = MAKE_KEY(kind, level);
			// Dictionary.Add throws on a repeated kind and level pair. info.Recipe must not be
			// null here, which rows built by SetData satisfy.
			itemtable.Add(key, info);
			// ItemKinds stays free of duplicates and keeps first-seen order; the Contains check is
			// a linear scan.
			if (!ItemKinds.Contains(kind))
			{
				ItemKinds.Add(kind);
			}
			if (info.Recipe.Count > 0)
			{
				if (!craftablekinds.Contains(kind)) craftablekinds.Add(kind);
			}

		}

		/// <summary>
		/// Assumes level 1 when no level is given.
		/// </summary>
		public NrItemInfo Get(int item_kind)
		{
			return Get(item_kind, 1);
		}

		public NrItemInfo Get(int item_kind, int item_level)
		{
			long key = MAKE_KEY(item_kind, item_level);
			if (!itemtable.ContainsKey(key))
			{
				return null;
			}
			return itemtable[key];
		}

		public List<NrItemInfo> GetItemsbyRecipe(int _recipe_kind)
		{
			List<NrItemInfo> itempool = new List<NrItemInfo>();
			foreach (NrItemInfo item in itemtable.Values)
			{
				// Every recipe entry is checked, so an item whose recipe names the ingredient
				// twice is added twice. Only items whose target is one of the two listed strings
				// are kept.
				for (int i = 0; i < item.Recipe.Count; ++i)
				{
					if (item.Recipe[i].ItemKind == _recipe_kind)
					{
						if (item.ITEM_TARGET == "GROUND" || item.ITEM_TARGET == "GenaralTreasure")
						{
							itempool.Add(item);
						}
					}
				}
			}

			return itempool;
		}

		public List<NrItemInfo> GetItemsbyType(string _type)
		{
			List<NrItemInfo> itempool = new List<NrItemInfo>();
			foreach (NrItemInfo item in itemtable.Values)
			{
				// Matching is exact and case-sensitive.
				if (_type == item.ITEM_TYPE)
				{
					itempool.Add(item);
				}
			}

			return itempool;
		}

		public List<int> GetItemKinds()
		{
			// Returns the live list, not a copy; GetCraftableItems does the same.
			return ItemKinds;
		}

		public List<int> GetCraftableItems()
		{
			return craftablekinds;
		}

		public int FindKindByCode(string code)
		{
			// Looks only at craftable kinds, and only at their level-1 row; the dictionary indexer
			// throws if such a row is missing. Codes are compared lower-cased on both sides, and
			// -1 means no match.
			foreach (int index in craftablekinds)
			{
				long key = MAKE_KEY(index, 1);
				NrItemInfo info = null;
				info = itemtable[key];
				if (info == null) continue;

				if (info.ITEM_CODE.ToLower() == code.ToLower()) return index;
			}

			return -1;
		}

		static char[] recipe_split_sep = new char[] { '(', ')', '+' };
		public List<NrRecipeItemInfo> ParseRecipe(string recipe)
		{
			List<NrRecipeItemInfo> recinfolist = new List<NrRecipeItemInfo>();
			// The string "0" marks an item with no recipe and gives an empty list.
			if (recipe == "0")
			{
				return recinfolist;
			}
			// Parentheses and '+' all act as separators and empty pieces are dropped, so the
			// tokens alternate kind and count. For example "101(2)+205(1)" yields 101, 2, 205, 1:
			// two of kind 101 and one of kind 205. An odd number of tokens sends temp[i + 1] out
			// of range, and a non-numeric token makes int.Parse throw.
			string[] temp = recipe.Split(recipe_split_sep, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < temp.Length; i += 2)
			{
				int kind = int.Parse(temp[i]);
				int num = int.Parse(temp[i + 1]);
				recinfolist.Add(new NrRecipeItemInfo(kind, num));
			}
			return recinfolist;
		}
	}
}
