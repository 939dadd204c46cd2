// Stand-in for the Unity engine's UnityEngine.RangeAttribute (editor information; no effect here).
using System;

namespace UnityEngine
{
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}
}
