/*
 * Property of a map tile: empty, road, water or fire, with TILE_EMPTY as zero.
 */
namespace GAME
{
	public enum eTILE_PROPERTY
	{
		TILE_EMPTY,
		TILE_ROAD,
		TILE_WATER,
		TILE_FIRE
	}
}
