/*
 * Recipe packet body: under RawSerializer, three kinds, three counts, the item kind and the item
 * level make 8 ints, 32 bytes.
 */
using ValtaNix.Net.Serialization;

public class ItemRecipe
{
	[Length(3)]
	public int[] recipe_kind;
	[Length(3)]
	public int[] recipe_num;
	public int item_kind;
	public int item_level;
}
