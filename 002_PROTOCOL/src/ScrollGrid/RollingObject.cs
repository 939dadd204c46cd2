/*
 * Pairs a pooled cell GameObject with a data index; every new one starts marked dirty.
 */
using UnityEngine;

namespace ScrollGrid
{
	public class RollingObject
	{
		public GameObject		_obj;
		public int				_idx;
		public bool				_isDirty;

		public RollingObject(GameObject obj, int idx)
		{
			_obj	=	obj;
			_idx	=	idx;
			_isDirty	=	true;
		}
	}
}
