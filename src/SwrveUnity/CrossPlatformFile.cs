/*
 * Static helpers that read, write, test and delete files through System.IO. Reads open existing
 * files and let open errors propagate. Saves create or overwrite the target and log write errors
 * instead of throwing them.
 */
using System;
using System.IO;
using UnityEngine;

namespace SwrveUnity {
    public static class CrossPlatformFile {

        public static void Delete(string path) {
            File.Delete(path);
        }

        public static bool Exists(string path) {
            return File.Exists(path);
        }
        
        public static byte[] ReadAllBytes(string path) {
            byte[] bytes = null;
            // The buffer is sized to the file length and filled by one Read call, with the length
            // cast to int.
            using (FileStream file = new FileStream(path, FileMode.Open)) {
                bytes = new byte[file.Length];
                using (BinaryReader br = new BinaryReader(file)) {
                    br.Read(bytes, 0, (int)file.Length);
                }
            }
            return bytes;
        }

        public static string LoadText(string path) {
            var text = string.Empty;
            using (FileStream file = new FileStream(path, FileMode.Open)) {
                // StreamReader honours a byte order mark and otherwise decodes as UTF-8.
                using (StreamReader sr = new StreamReader(file)) {
                    text = sr.ReadToEnd();
                }
            }
            return text;
        }

        public static void SaveBytes(string path, byte[] bytes) {
            // FileMode.Create truncates an existing file, so its earlier contents are lost even if
            // the write then fails.
            using (FileStream stream = File.Open(path, FileMode.Create)) {
                using (BinaryWriter binaryWriter = new BinaryWriter(stream)) {
                    try {
                        binaryWriter.Write(bytes);
                    }
                    catch (Exception exception) {
                        UnityEngine.Debug.LogError(exception);
                    }
                }
            }
        }

        public static void SaveText(string path, string data) {
            using (FileStream stream = new FileStream(path, FileMode.Create)) {
                // The writer flushes when it is disposed, after the try block, so errors raised at
                // that point are not caught here.
                using (StreamWriter writer = new StreamWriter(stream)) {
                    try {
                        writer.Write(data);
                    }
                    catch (Exception exception) {
                        Debug.LogError(exception);
                    }
                }
            }
        }
    }
}
