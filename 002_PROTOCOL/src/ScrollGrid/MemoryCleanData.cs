/*
 * Serializable on/off switch and roll-count threshold, default 20, for the grid's memory cleaning.
 */
using UnityEngine;

namespace ScrollGrid
{
	[System.Serializable]
	public class MemoryCleanData
	{
		public bool		_useMemoryClear;
		public int		_clearMeoryRollingDataCount	= 20;
	}
}
