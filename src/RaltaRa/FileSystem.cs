/*
 * Static helpers hand out plain file streams through System.IO.File; File.OpenWrite opens an
 * existing file without truncating it, or creates one.
 */
using System.IO;
using UnityEngine;

namespace RaltaRa
{
    public class FileSystem
    {
        public FileSystem()
        {
        }

        public static Stream OpenWrite(string path)
        {
            return File.OpenWrite(path);
        }

        public static Stream OpenRead(string path)
        {
            return File.OpenRead(path);
        }

        public static void SetNoBackupFlag(string filePath)
        {
        }

        public static void SetNoBackupFlag(FileStream stream)
        {
        }
    }
}
