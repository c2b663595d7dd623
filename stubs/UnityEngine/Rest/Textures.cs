// Engine stand-in: textures, sprites and fonts. Texture2D keeps its pixels; LoadImage keeps the bytes (size read from a PNG/JPEG header); EncodeToPNG writes the pixels as a PNG file.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum TextureDimension { Unknown = -1, None, Any, Tex2D, Tex3D, Cube, Tex2DArray }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		/// <summary>
		/// Both U and V read and write the single wrapMode here, unlike Unity, where setting
		/// wrapModeU leaves V alone.
		/// </summary>
		public TextureWrapMode wrapModeU { get => wrapMode; set => wrapMode = value; }
		public TextureWrapMode wrapModeV { get => wrapMode; set => wrapMode = value; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public TextureDimension dimension => TextureDimension.Tex2D;
		public Vector2 texelSize => new Vector2(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f);
		/// <summary>
		/// Always IntPtr.Zero in this stub, unlike Unity, which returns the texture's native GPU
		/// handle.
		/// </summary>
		public System.IntPtr GetNativeTexturePtr() => System.IntPtr.Zero;
	}

	public class Texture2D : Texture
	{
		Color[] _px;
		byte[] _image;
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public int mipmapCount { get; private set; } = 1;
		public bool isReadable => true;
		public bool alphaIsTransparency { get; set; }
		Texture2D() : this(1, 1) { } // the blank placeholder for missing art
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// A mipmapped texture reports a count of 2 here whatever its size, unlike Unity, which
		/// counts the full chain (3 for a 4x4 texture).
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = System.Math.Max(0, width); this.height = System.Math.Max(0, height); this.format = format; mipmapCount = mipmap ? 2 : 1; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
		static Texture2D _white, _black;
		public static Texture2D whiteTexture => _white ??= Filled(Color.white, "UnityWhite");
		public static Texture2D blackTexture => _black ??= Filled(Color.black, "UnityBlack");
		static Texture2D Filled(Color c, string n) { var t = new Texture2D(4, 4) { name = n }; var a = new Color[16]; for (int i = 0; i < 16; i++) a[i] = c; t.SetPixels(a); return t; }

		Color[] Px() { int n = width * height; if (_px == null || _px.Length != n) _px = new Color[n]; return _px; }
		int Index(int x, int y)
		{
			if (width <= 0 || height <= 0) return -1;
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
			else { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); }
			return y * width + x;
		}
		public void SetPixel(int x, int y, Color c) { if (x < 0 || y < 0 || x >= width || y >= height) return; Px()[y * width + x] = c; _image = null; }
		public Color GetPixel(int x, int y) { int i = Index(x, y); return i < 0 ? default : Px()[i]; }
		/// <summary>
		/// Returns the nearest pixel without blending, unlike Unity, which interpolates between
		/// neighbouring texels.
		/// </summary>
		public Color GetPixelBilinear(float u, float v) => GetPixel(Mathf.FloorToInt(u * width), Mathf.FloorToInt(v * height));
		public Color[] GetPixels() => (Color[])Px().Clone();
		public Color[] GetPixels(int miplevel) => GetPixels();
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			var r = new Color[System.Math.Max(0, w) * System.Math.Max(0, h)];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { if (colors == null) return; var p = Px(); System.Array.Copy(colors, p, System.Math.Min(colors.Length, p.Length)); _image = null; }
		public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);
		public void SetPixels(int x, int y, int w, int h, Color[] colors)
		{
			if (colors == null) return;
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) if (j * w + i < colors.Length) SetPixel(x + i, y + j, colors[j * w + i]);
		}
		public Color32[] GetPixels32() { var p = Px(); var r = new Color32[p.Length]; for (int i = 0; i < p.Length; i++) r[i] = p[i]; return r; }
		public void SetPixels32(Color32[] colors) { if (colors == null) return; var p = Px(); for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i]; _image = null; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int w, int h) { width = System.Math.Max(0, w); height = System.Math.Max(0, h); _px = null; _image = null; return true; }
		public bool Resize(int w, int h, TextureFormat fmt, bool hasMipMap) { format = fmt; return Resize(w, h); }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Compress(bool highQuality) { }
		public void LoadRawTextureData(byte[] data)
		{
			if (data == null) return;
			var p = Px();
			for (int i = 0; i < p.Length && i * 4 + 3 < data.Length; i++) p[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
		}
		public byte[] GetRawTextureData() { var p = Px(); var r = new byte[p.Length * 4]; for (int i = 0; i < p.Length; i++) { Color32 c = p[i]; r[i * 4] = c.r; r[i * 4 + 1] = c.g; r[i * 4 + 2] = c.b; r[i * 4 + 3] = c.a; } return r; }

		public bool LoadImage(byte[] data) => LoadImage(data, false);
		/// <summary>
		/// Only width and height are read from the PNG or JPEG header; the pixels are not decoded
		/// and read back as default colours, unlike Unity, which decodes the image into them.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length == 0) return false;
			int w = 8, h = 8;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{ w = BE(data, 16); h = BE(data, 20); }
			else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 8 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte m = data[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = (data[i + 5] << 8) | data[i + 6]; w = (data[i + 7] << 8) | data[i + 8]; break; }
					i += 2 + ((data[i + 2] << 8) | data[i + 3]);
				}
			}
			else return false;
			width = w; height = h; _px = null;
			_image = (byte[])data.Clone();
			return true;
		}
		static int BE(byte[] d, int o) => (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];

		/// <summary>
		/// Returns PNG bytes in this stub, unlike Unity, which encodes a JPEG.
		/// </summary>
		public byte[] EncodeToJPG() => EncodeToPNG();
		public byte[] EncodeToJPG(int quality) => EncodeToPNG();
		public byte[] EncodeToPNG()
		{
			if (_image != null && _image.Length > 8 && _image[0] == 0x89) return (byte[])_image.Clone();
			var raw = new System.IO.MemoryStream();
			var p = Px();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) { Color32 c = p[y * width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new System.IO.MemoryStream();
			using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var o = new System.IO.MemoryStream();
			o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var hdr = new byte[13]; W(hdr, 0, width); W(hdr, 4, height); hdr[8] = 8; hdr[9] = 6;
			Chunk(o, "IHDR", hdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void W(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(System.IO.Stream s, string type, byte[] data)
		{
			var b = new byte[4]; W(b, 0, data.Length); s.Write(b);
			var td = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
			data.CopyTo(td, 4); s.Write(td);
			uint crc = 0xFFFFFFFF;
			foreach (var x in td) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
			W(b, 0, (int)~crc); s.Write(b);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool useMipMap { get; set; }
		public bool isPowerOfTwo { get; set; }
		bool _created;
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
		public bool Create() { _created = true; return true; }
		public void Release() => _created = false;
		public bool IsCreated() => _created;
		public void DiscardContents() { }
		/// <summary>
		/// Always makes a new texture, and ReleaseTemporary does nothing, unlike Unity, which pools
		/// temporaries.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) => new RenderTexture(width, height, depthBuffer, format);
		public static void ReleaseTemporary(RenderTexture t) { }
	}

	public enum SpriteMeshType { FullRect, Tight }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		public Bounds bounds
		{
			get
			{
				float ppu = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
				var size = new Vector3(rect.width / ppu, rect.height / ppu, 0f);
				var c = new Vector3((rect.width * 0.5f - pivot.x) / ppu, (rect.height * 0.5f - pivot.y) / ppu, 0f);
				return new Bounds(c, size);
			}
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
			=> new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
	}

	public class Font : Object
	{
		public Material material { get; set; }
		public string[] fontNames { get; set; } = new string[0];
		public bool dynamic => true;
		public int fontSize { get; set; } = 16;
		public int ascent => fontSize;
		public int lineHeight => fontSize + 2;
		public Font() { }
		public Font(string name) { this.name = name; }
		public bool HasCharacter(char c) => true;
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
		/// <summary>
		/// Empty in this stub, unlike Unity, which lists the fonts installed on the system.
		/// </summary>
		public static string[] GetOSInstalledFontNames() => new string[0];
	}
}
