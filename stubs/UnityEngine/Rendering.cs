// Stand-in for the Unity engine's drawing and asset types (not the real engine): UnityEngine.Texture,
// Texture2D (size and format; PNG/JPEG sizes read by LoadImage; EncodeToPNG writes a real, blank PNG
// of the texture's size or gives back the loaded PNG), TextureFormat, Sprite, RenderTexture, Material,
// Shader, Camera, Canvas, CanvasGroup, Font, Gradient and UIVertex. Nothing is drawn; every value the
// game sets is kept and reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public virtual int width { get; internal set; }

        public virtual int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        private byte[] loadedPng;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            format = TextureFormat.RGBA32;
        }

        public TextureFormat format { get; private set; }

        /// <summary>Takes the size of a PNG or JPEG image; false (texture unchanged) for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (ImageSize.TryPng(data, out w, out h))
            {
                loadedPng = (byte[])data.Clone();
            }
            else if (ImageSize.TryJpeg(data, out w, out h))
            {
                loadedPng = null;
            }
            else
            {
                return false;
            }
            width = w;
            height = h;
            // Every loaded image comes out RGBA32 here, while Unity loads JPEG images as RGB24.
            format = TextureFormat.RGBA32;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            // No pixels are kept. The result is the loaded PNG byte for byte, or a transparent
            // image of the texture's size, while Unity encodes the texture's current pixels.
            return loadedPng != null ? (byte[])loadedPng.Clone() : ImageSize.BlankPng(Math.Max(1, width), Math.Max(1, height));
        }
    }

    /// <summary>Image headers: reading sizes and writing a blank PNG.</summary>
    internal static class ImageSize
    {
        private static readonly uint[] CrcTable = BuildCrcTable();

        public static bool TryPng(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }
            width = ReadBigEndian(data, 16, 4);
            height = ReadBigEndian(data, 20, 4);
            return width > 0 && height > 0;
        }

        public static bool TryJpeg(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int i = 2;
            while (i + 9 < data.Length)
            {
                if (data[i] != 0xFF)
                {
                    return false;
                }
                byte marker = data[i + 1];
                int length = ReadBigEndian(data, i + 2, 2);
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = ReadBigEndian(data, i + 5, 2);
                    width = ReadBigEndian(data, i + 7, 2);
                    return width > 0 && height > 0;
                }
                i += 2 + length;
            }
            return false;
        }

        /// <summary>A transparent RGBA PNG of the given size.</summary>
        public static byte[] BlankPng(int width, int height)
        {
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] header = new byte[13];
                WriteBigEndian(header, 0, width);
                WriteBigEndian(header, 4, height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(png, "IHDR", header);
                using (MemoryStream compressed = new MemoryStream())
                {
                    using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                    {
                        byte[] row = new byte[1 + width * 4];
                        for (int y = 0; y < height; y++)
                        {
                            zlib.Write(row, 0, row.Length);
                        }
                    }
                    WriteChunk(png, "IDAT", compressed.ToArray());
                }
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, data.Length);
            stream.Write(length, 0, 4);
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
            data.CopyTo(typeAndData, 4);
            stream.Write(typeAndData, 0, typeAndData.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc32(typeAndData));
            stream.Write(crc, 0, 4);
        }

        internal static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFF;
        }

        private static uint[] BuildCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        private static int ReadBigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }

        private static void WriteBigEndian(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }
    }

    public class Sprite : Object
    {
        private Texture2D spriteTexture;

        private Rect spriteRect;

        private Vector2 spritePivot;

        internal Sprite(Texture2D texture, Rect rect, Vector2 pivot)
        {
            spriteTexture = texture;
            spriteRect = rect;
            spritePivot = pivot;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (Object.IsNull(texture))
            {
                throw new ArgumentNullException("texture");
            }
            return new Sprite(texture, rect, pivot);
        }

        public Texture2D texture
        {
            get { return spriteTexture; }
        }

        public Rect rect
        {
            get { return spriteRect; }
        }

        /// <summary>Not packed in an atlas: the area of the texture is the sprite's rect.</summary>
        public Rect textureRect
        {
            get { return spriteRect; }
        }

        public Vector2 textureRectOffset
        {
            get { return Vector2.zero; }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        internal int depth { get; private set; }

        public bool isPowerOfTwo { get; set; }

        internal bool released { get; private set; }

        public void Release()
        {
            released = true;
        }
    }

    public class Shader : Object
    {
        private Shader(string name)
        {
            this.name = name;
        }

        /// <summary>Every shader name is known: nothing is drawn, so one is as good as another.</summary>
        public static Shader Find(string name)
        {
            // Unity returns null for a shader name it does not know.
            return new Shader(name);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? string.Empty : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        internal Shader shader { get; private set; }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            properties[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            properties[name] = value;
        }

        internal object GetProperty(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value : null;
        }
    }

    public class Font : Object
    {
    }

    public class Gradient
    {
    }

    public struct UIVertex
    {
        public Vector3 position;

        public Color32 color;
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged "MainCamera", if any.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object found in Engine.FindObjects(typeof(Camera), false))
                {
                    Camera camera = (Camera)found;
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public bool orthographic { get; set; }

        public RenderTexture targetTexture { get; set; }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public Camera worldCamera { get; set; }

        /// <summary>
        /// This does nothing here, while Unity brings the layout of every canvas up to date.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

    }
}
