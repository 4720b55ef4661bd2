// Stand-in for the Unity engine's UnityEngine.Profiling.Profiler (not the real engine): memory figures
// of this process's managed heap and working set.
using System;
using System.Diagnostics;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoHeapSize()
        {
            return GC.GetGCMemoryInfo().HeapSizeBytes;
        }

        public static long GetMonoUsedSize()
        {
            return GC.GetTotalMemory(false);
        }

        public static long GetTotalAllocatedMemory()
        {
            return GC.GetTotalMemory(false);
        }

        public static long GetTotalReservedMemory()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                return process.WorkingSet64;
            }
        }

        /// <summary>A texture's pixel memory (four bytes a pixel); other objects count as nothing.</summary>
        public static long GetRuntimeMemorySize(Object o)
        {
            Texture texture = o as Texture;
            return texture == null ? 0L : 4L * texture.width * texture.height;
        }
    }
}
