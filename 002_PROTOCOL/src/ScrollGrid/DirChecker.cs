/*
 * Turns frame-to-frame movement of the enclosing UIPanel into a scroll direction. Update keeps the
 * previous direction, computes the new one from the panel's local position and stores that
 * position for the next frame.
 */
using UnityEngine;

namespace ScrollGrid
{
	public class DirChecker
	{
		private SerializeInfo	_scrollInfo;
		private UIPanel			_panel;

		private Vector3			_prevPanelPos;
		private SCROLL_DIR		_currentScrollDir	= SCROLL_DIR.NOT;
		private SCROLL_DIR		_prevScrollDir		= SCROLL_DIR.NOT;

		public DirChecker(GameObject owner, SerializeInfo scrollInfo)
		{
			if(owner != null)
			{
				_panel = NGUITools.FindInParents<UIPanel>(owner.gameObject);
			}
			_scrollInfo	= scrollInfo;
		}

		public SCROLL_DIR		_CurrentScrollDir
		{
			get
			{
				return _currentScrollDir;
			}
			private set
			{}
		}

		public SCROLL_DIR		_PrevScrollDir
		{
			get
			{
				return _prevScrollDir;
			}
			private set
			{}
		}

		public void Update()
		{
			// The order matters. The previous direction is saved before recomputing, and the
			// position is stored last so the calculation compares against last frame's position.
			_prevScrollDir = _currentScrollDir;
			_currentScrollDir = CalculateScrollDir();
			_prevPanelPos	= _panel.transform.localPosition;
		}

		private SCROLL_DIR CalculateScrollDir()
		{
			if(null == _panel)
			{
				Debug.LogError("mPanel Is Null");
				return SCROLL_DIR.NOT;
			}

			if(_prevPanelPos == _panel.transform.localPosition)
			{
				return SCROLL_DIR.NOT;
			}

			SCROLL_DIR dir = SCROLL_DIR.NOT;
			if(_scrollInfo.arrangement == Arrangement.Vertical)
			{
				// A rising panel y maps to UP and any drop to DOWN; an arrangement
				// other than the two gives NOT.
				dir = (_panel.transform.localPosition.y > _prevPanelPos.y) ? SCROLL_DIR.UP : SCROLL_DIR.DOWN;
			}
			else if(_scrollInfo.arrangement == Arrangement.Horizontal)
			{
				// A falling x means LEFT and any other change means RIGHT; an unchanged position
				// already returned NOT above.
				dir = (_panel.transform.localPosition.x < _prevPanelPos.x) ? SCROLL_DIR.LEFT : SCROLL_DIR.RIGHT;
			}

			return dir;
		}
	}
}
