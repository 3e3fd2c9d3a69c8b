// Stand-in for the Unity engine: textures, render textures, sprites, Graphics and GL. Texture2D keeps its pixels (row 0 at the bottom, as Unity's).
using System;
using Unity.Collections;
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        internal Color32[] pixels = new Color32[0];
        internal void Resize(int w, int h) { width = Math.Max(0, w); height = Math.Max(0, h); pixels = new Color32[width * height]; }
    }

    public class Texture2D : Texture
    {
        TextureFormat format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) { format = textureFormat; Resize(width, height); }
        internal void Reinit(int w, int h, TextureFormat f) { format = f; Resize(w, h); }

        int Index(int x, int y) => (((y % height) + height) % height) * width + (((x % width) + width) % width);
        public Color GetPixel(int x, int y) => pixels.Length == 0 ? default : (Color)pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) { if (pixels.Length > 0) pixels[Index(x, y)] = color; }
        public Color[] GetPixels() => Array.ConvertAll(pixels, c => (Color)c);
        public void SetPixels(Color[] colors)
        {
            if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < pixels.Length; i++) pixels[i] = colors[i];
        }
        public void Apply() { }

        public NativeArray<T> GetRawTextureData<T>() where T : struct =>
            pixels is T[] a ? new NativeArray<T>(a) : throw new NotSupportedException("raw data is kept as Color32");
        public void SetPixelData<T>(NativeArray<T> data, int mipLevel, int sourceDataStartIndex = 0) where T : struct
        {
            if (!(data.array is Color32[] src)) throw new NotSupportedException("raw data is kept as Color32");
            if (!ReferenceEquals(src, pixels)) Array.Copy(src, sourceDataStartIndex, pixels, 0, Math.Min(pixels.Length, src.Length - sourceDataStartIndex));
        }
        public void LoadRawTextureData(byte[] data)
        {
            int n = format == TextureFormat.RGB24 ? 3 : 4;
            if (data == null || data.Length < pixels.Length * n) throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0, j = 0; i < pixels.Length; i++, j += n)
                pixels[i] = format == TextureFormat.ARGB32 ? new Color32(data[j + 1], data[j + 2], data[j + 3], data[j])
                    : new Color32(data[j], data[j + 1], data[j + 2], n == 4 ? data[j + 3] : (byte)255);
        }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height && dx >= 0 && dy >= 0 && dx < width && dy < height)
                        pixels[dy * width + dx] = rt.pixels[sy * rt.width + sx];
                }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { Resize(width, height); this.depth = depth; this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            RenderTexture rt = RenderTexture.active;
            if (clearColor && rt != null) Array.Fill(rt.pixels, (Color32)backgroundColor);
        }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
    }
}
