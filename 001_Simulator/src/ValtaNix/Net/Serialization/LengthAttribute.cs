using System;

namespace ValtaNix.Net.Serialization
{
	/// <summary>
	/// The fixed size on the wire of a string or array field; RawSerializer pads or cuts to it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class LengthAttribute : Attribute
	{
		public int Length;

		public LengthAttribute(int length)
		{
			Length = length;
		}
	}
}
