// Stand-in for the Unity engine's UnityEngine.HideInInspector attribute (editor information; no effect here).
using System;

namespace UnityEngine
{
	public sealed class HideInInspector : Attribute
	{
	}
}
