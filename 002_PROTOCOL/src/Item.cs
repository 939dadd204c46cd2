/// <summary> One entry of the Inventory: an item kind at a level, and how many are held. </summary>
public class Item
{
	public int kind;
	public int level;
	public int num;

	public Item(int kind, int level, int num)
	{
		this.kind = kind;
		this.level = level;
		this.num = num;
	}
}
