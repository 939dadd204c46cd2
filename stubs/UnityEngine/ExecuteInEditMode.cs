// Stand-in for the Unity engine's UnityEngine.ExecuteInEditMode attribute (editor information; no effect here).
using System;

namespace UnityEngine
{
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
