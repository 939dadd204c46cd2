/*
 * Detects the end of a scroll, meaning a moving frame followed by a still one. Only then does it
 * unload unused assets and force a garbage collection, and it returns whether it did so.
 */
using UnityEngine;

namespace ScrollGrid
{
	public class MemoryCleaner
	{
		private SCROLL_DIR		_currentScrollDir	= SCROLL_DIR.NOT;
		private SCROLL_DIR		_prevScrollDir		= SCROLL_DIR.NOT;

		public MemoryCleaner()
		{

		}

		public bool CleanPerform(SCROLL_DIR currentScrollDir, SCROLL_DIR prevScrollDir)
		{
			_currentScrollDir = currentScrollDir;
			_prevScrollDir = prevScrollDir;

			return ScrollEndProcess();
		}

		private bool ScrollEndProcess()
		{
			if(!IsScrollEnd()) { return false; }

			MemoryClean();

			Debug.Log("--- Scroll End ---");
			return true;
		}

		private bool IsScrollEnd()
		{
			if(_prevScrollDir == SCROLL_DIR.NOT) { return false; }
			if(_currentScrollDir != SCROLL_DIR.NOT) { return false; }

			return true;
		}

		private void MemoryClean()
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
}
