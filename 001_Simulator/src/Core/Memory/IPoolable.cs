/*
 * Interface of two parameterless hooks that a poolable type implements, for acquire and release.
 */
using System;

namespace Core.Memory
{
	public interface IPoolable
	{
		void OnAcquire();

		void OnRelease();
	}
}
