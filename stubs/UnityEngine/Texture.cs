// Stand-in for Unity's textures and sprites: pixels in memory, nothing renders; EncodeToPNG writes a real PNG.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;
namespace UnityEngine;
public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
public class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}
public class RenderTexture : Texture
{
    public static RenderTexture active;
    public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
}
public class Texture2D : Texture
{
    readonly Color[] px;
    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
    /// <summary>
    /// The format and mip flag are ignored here: every texture keeps float RGBA pixels and encodes
    /// them as 8-bit RGBA.
    /// </summary>
    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
    {
        this.width = width; this.height = height; px = new Color[width * height];
    }
    // Reads RenderTexture.active (or the screen): nothing is ever rendered there, so the pixels read are blank.
    public void ReadPixels(Rect source, int destX, int destY)
    {
        for (int y = 0; y < (int)source.height; y++)
            for (int x = 0; x < (int)source.width; x++)
                if (destX + x >= 0 && destX + x < width && destY + y >= 0 && destY + y < height) px[(destY + y) * width + destX + x] = default;
    }
    /// <summary>
    /// The body is empty here, while Unity uploads the pixels to the GPU.
    /// </summary>
    public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    public byte[] EncodeToPNG()
    {
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true))
        {
            var row = new byte[width * 4 + 1]; // filter byte 0, then RGBA
            for (int y = height - 1; y >= 0; y--) // PNG rows go top down, Unity's bottom up
            {
                for (int x = 0; x < width; x++)
                {
                    var c = px[y * width + x];
                    row[1 + x * 4] = ToByte(c.r); row[2 + x * 4] = ToByte(c.g); row[3 + x * 4] = ToByte(c.b); row[4 + x * 4] = ToByte(c.a);
                }
                zs.Write(row);
            }
        }
        var o = new MemoryStream();
        o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var h = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(h, width);
        BinaryPrimitives.WriteInt32BigEndian(h.AsSpan(4), height);
        h[8] = 8; h[9] = 6; // 8 bits, RGBA
        Chunk(o, "IHDR", h); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
        return o.ToArray();
    }
    static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0, 1) * 255);
    static void Chunk(Stream o, string type, byte[] d)
    {
        var b = new byte[d.Length + 12];
        BinaryPrimitives.WriteInt32BigEndian(b, d.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
        d.CopyTo(b, 8);
        uint c = ~0u;
        for (int i = 4; i < d.Length + 8; i++)
        {
            c ^= b[i];
            for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (uint)-(int)(c & 1));
        }
        BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(d.Length + 8), ~c);
        o.Write(b);
    }
}
public class Sprite : Object
{
    Sprite() { }
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    /// <summary>
    /// The pivot is dropped here, while Unity's sprite keeps it.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
}
