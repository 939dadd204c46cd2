/*
 * Computes panel positions for a CustomGrid. MoveToTarget springs the panel to the line holding a
 * data index, and LimitPosition clamps any position to the range the content can scroll;
 * Initializer also uses LimitPosition to spot an out-of-range panel.
 */
using UnityEngine;

namespace ScrollGrid
{
	public class MovePanelSetter
	{
		public static void MoveToTarget(CustomGrid customGrid, int dataIdx, bool centerOn)
		{
			UIPanel scrollPanel = customGrid.GetComponentInParent<UIPanel>();
			if(scrollPanel == null) { return; }

			Vector3 target = Vector3.zero;
			Vector3 startPos = customGrid._standardObjManager.GetStartPosition();
			int line = (int)Mathf.Ceil(dataIdx / customGrid._serializeInfo.maxPerLine);


			if(customGrid._serializeInfo.arrangement == Arrangement.Vertical)
			{
				// When centring, the target is shifted by half the view minus half a cell, so the
				// line sits mid-view instead of at the leading edge.
				float centerOnOffset = -(scrollPanel.GetViewSize().y / 2) + customGrid._serializeInfo.cellHeight / 2;
				if(centerOn == false)
				{
					centerOnOffset = 0;
				}
				target = new Vector3(0, line * customGrid._serializeInfo.cellHeight + centerOnOffset - startPos.y, 0);
			}
			else if(customGrid._serializeInfo.arrangement == Arrangement.Horizontal)
			{
				float centerOnOffset = scrollPanel.GetViewSize().x / 2 - customGrid._serializeInfo.cellWidth / 2;	
				if(centerOn == false)
				{
					centerOnOffset = 0;
				}
				target = new Vector3(-(line *  customGrid._serializeInfo.cellWidth) + centerOnOffset - startPos.x, 0, 0);
			}

			target += PanelOriginalPosition(customGrid);
			target = LimitPosition(customGrid._serializeInfo.arrangement, customGrid, target);
			// The last argument is the spring strength.
			SpringPanel.Begin(scrollPanel.gameObject, target, 13f);
		}

		public static Vector3 LimitPosition(Arrangement arrangement, CustomGrid customGrid, Vector3 target)
		{
			Vector3 panelOriginalPos = PanelOriginalPosition(customGrid);
			Vector3 startPos = customGrid._standardObjManager.GetStartPosition() - panelOriginalPos;
			Vector2 panelViewSize = customGrid.GetComponentInParent<UIPanel>().GetViewSize();
			Vector3 limitTarget = new Vector3(target.x, target.y, target.z);
			int line = (int)Mathf.Ceil((float)customGrid._dataManager._TotalDataCount / (float)customGrid._serializeInfo.maxPerLine);

			if(arrangement == Arrangement.Vertical)
			{
				// The vertical clamp keeps y between -startPos.y and endLine. For example, 5 lines
				// of 100 in a 300-high view with startPos.y 0 give a range of 0 to 200, so 250
				// becomes 200 and -10 becomes 0.
				float endLine = Mathf.Max(customGrid._serializeInfo.cellHeight * line - startPos.y - panelViewSize.y, -startPos.y);
				if(limitTarget.y <= -startPos.y)
				{
					limitTarget.y = -startPos.y;
				}
				else if(endLine < limitTarget.y)
				{
					limitTarget.y = endLine;
				}
			}
			else if(arrangement == Arrangement.Horizontal)
			{
				// Mirrors the vertical case on x with content running toward negative x, so
				// endLine is the lower bound and -startPos.x the upper.
				float endLine = Mathf.Min(-(customGrid._serializeInfo.cellWidth * line + startPos.x - panelViewSize.x), -startPos.x);

				if(-startPos.x <= limitTarget.x)
				{
					limitTarget.x = -startPos.x;
				}
				else if(limitTarget.x <  endLine)
				{
					limitTarget.x = endLine;
				}
			}

			return limitTarget;
		}

		private static Vector3 PanelOriginalPosition(CustomGrid customGrid)
		{
			UIPanel panel = customGrid.GetComponentInParent<UIPanel>();
			Vector3 originalLocalPosition = panel.clipOffset;
			return panel.transform.localPosition + originalLocalPosition;
		}
	}
}
