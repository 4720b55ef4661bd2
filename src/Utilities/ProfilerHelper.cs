/*
 * Thin wrappers over Unity's Profiler memory counters, in bytes. GetByteSizeOfGameObjectType sums
 * GetRuntimeMemorySize over every object of type T from Resources.FindObjectsOfTypeAll, assets and
 * inactive objects included, and returns 0 when there are none.
 */
using UnityEngine;

namespace Utilities
{
	public static class ProfilerHelper
	{
		public static long GetMonoHeapSize()
		{
			return UnityEngine.Profiling.Profiler.GetMonoHeapSize();
		}

		public static long GetMonoUsedSize()
		{
			return UnityEngine.Profiling.Profiler.GetMonoUsedSize();
		}

		public static long GetTotalAllocatedMemory()
		{
			return UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory();
		}

		public static long GetTotalReservedMemory()
		{
			return UnityEngine.Profiling.Profiler.GetTotalReservedMemory();
		}

		public static long GetByteSizeOfGameObjectType<T>()
		{
			long size = 0;
			var objects = Resources.FindObjectsOfTypeAll(typeof(T));
			foreach(var obj in objects)
			{
				size += UnityEngine.Profiling.Profiler.GetRuntimeMemorySize(obj);
			}
			return size;
		}
	}
}
