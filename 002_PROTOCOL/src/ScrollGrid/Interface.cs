/*
 * Thin public wrapper around a CustomGrid. Create returns null for a null owner, and
 * LastDataIsShown needs the rolling object manager, which exists only after Init.
 */
using UnityEngine;

namespace ScrollGrid
{
	public class Interface
	{
		private CustomGrid		_owner;

		private Interface(CustomGrid owner)
		{
			_owner = owner;
		}

		public static Interface Create(CustomGrid owner)
		{
			if(owner == null)
			{
				Debug.LogError("ERROR, ScrollGrid.Interface.cs, Create(), owner is Null");
				return null;
			}

			return new Interface(owner);
		}

		public bool LastDataIsShown()
		{
			return _owner._rollingObjManager.LastDataIsShown();
		}
	}
}
