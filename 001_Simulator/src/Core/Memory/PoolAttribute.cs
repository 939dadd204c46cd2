using System;

namespace Core.Memory
{
	/// <summary>
	/// The size of the pool that ObjectPools keeps for a poolable class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class PoolAttribute : Attribute
	{
		public readonly int Capacity;
		public readonly int GrowSize;

		public PoolAttribute(int capacity, int growSize)
		{
			Capacity = capacity;
			GrowSize = growSize;
		}
	}
}
