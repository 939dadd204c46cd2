using System;

namespace Core.Memory
{
	/// <summary>
	/// The pool size of a poolable class, for ObjectPools: how many released objects the pool
	/// keeps, and how many it makes at once when it runs empty.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class PoolAttribute : Attribute
	{
		public int Capacity { get; private set; }
		public int Grow { get; private set; }

		public PoolAttribute(int capacity, int grow)
		{
			Capacity = capacity;
			Grow = grow;
		}
	}
}
