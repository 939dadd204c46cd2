namespace BaseTable
{
	/// <summary>
	/// Item kinds; a real item kind is above 0, so ITEM_NONE marks no item.
	/// </summary>
	public enum eItemKind
	{
		ITEM_NONE = 0,
	}
}
