// Stand-in for the Unity engine's UnityEngine.SerializeField attribute (editor information; no effect here).
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}
}
