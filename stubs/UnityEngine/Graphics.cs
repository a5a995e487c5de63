// Stand-in for the Unity engine (UnityEngine): not Unity's code; just enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	// Orthographic only: the view is 2*orthographicSize high and aspect times as wide, centred on the camera.
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;
		public bool orthographic { get; set; } = true;
		public Color backgroundColor { get; set; } = Color.black;
		/// <summary>
		/// The camera comes from Engine.First with a lambda that checks only that the Camera
		/// component is enabled; no tag is checked, whereas Unity's Camera.main returns only an
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				return Engine.First(g =>
				{
					foreach (var c in g.components)
						if (c is Camera && ((Camera)c).isEnabled)
							return (Camera)c;
					return null;
				});
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		/// <summary>
		/// Only the camera position is used and its rotation is ignored, unlike Unity, which
		/// applies the camera's full view transform; e.g. with size 5 on a 1280x720 screen, w is
		/// about 8.89, so screen x 640 maps to the camera's x and screen x 0 to the camera's x
		/// minus 8.89.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var c = transform.position;
			float h = orthographicSize, w = h * aspect;
			return new Vector3(c.x + (position.x / Screen.width * 2 - 1) * w, c.y + (position.y / Screen.height * 2 - 1) * h, c.z + position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var c = transform.position;
			float h = orthographicSize, w = h * aspect;
			return new Vector3(((position.x - c.x) / w + 1) * 0.5f * Screen.width, ((position.y - c.y) / h + 1) * 0.5f * Screen.height, position.z - c.z);
		}
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			var s = (Camera)src;
			orthographicSize = s.orthographicSize;
			orthographic = s.orthographic;
			backgroundColor = s.backgroundColor;
		}
	}

	public class Renderer : Component
	{
		Material shared;
		bool own;
		public bool enabled { get; set; } = true;
		// Unity gives each renderer its own copy of the material on first get
		public Material material
		{
			get
			{
				if (shared != null && !own)
				{
					shared = new Material(shared);
					own = true;
				}
				return shared;
			}
			set { shared = value; own = false; }
		}
		public Material sharedMaterial { get { return shared; } set { shared = value; own = false; } }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public Bounds bounds { get { return Bounds.Of(WorldPoints(), transform.position); } }
		internal virtual IEnumerable<Vector3> WorldPoints() { yield break; }
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			var s = (Renderer)src;
			enabled = s.enabled;
			shared = s.shared;
			sortingLayerName = s.sortingLayerName;
			sortingOrder = s.sortingOrder;
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		static Material spritesDefault;
		public SpriteRenderer()
		{
			if (spritesDefault == null)
				spritesDefault = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
			sharedMaterial = spritesDefault;
		}
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		internal override IEnumerable<Vector3> WorldPoints()
		{
			if (sprite == null)
				yield break;
			var b = sprite.bounds;
			yield return transform.TransformPoint(new Vector3(b.min.x, b.min.y));
			yield return transform.TransformPoint(new Vector3(b.max.x, b.min.y));
			yield return transform.TransformPoint(new Vector3(b.max.x, b.max.y));
			yield return transform.TransformPoint(new Vector3(b.min.x, b.max.y));
		}
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			var s = (SpriteRenderer)src;
			sprite = s.sprite;
			color = s.color;
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override IEnumerable<Vector3> WorldPoints()
		{
			var f = GetComponent<MeshFilter>();
			if (f != null && f.sharedMesh != null)
				foreach (var v in f.sharedMesh.verts)
					yield return transform.TransformPoint(v);
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m;
		/// <summary>
		/// This returns the very object that sharedMesh holds, creating an empty mesh when none is
		/// set, whereas Unity's MeshFilter.mesh duplicates a shared mesh on first access.
		/// </summary>
		public Mesh mesh { get { if (m == null) m = new Mesh(); return m; } set { m = value; } }
		public Mesh sharedMesh { get { return m; } set { m = value; } }
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) { m = ((MeshFilter)src).m; }
	}

	public sealed class Mesh : Object
	{
		internal Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		/// <summary>
		/// Triangle indices are stored without being checked against the vertex count, which Unity
		/// does check.
		/// </summary>
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public void Clear()
		{
			verts = new Vector3[0];
			uvs = new Vector2[0];
			tris = new int[0];
		}
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader, created and cached on its first request; Unity's Shader.Find
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s))
				shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			if (shader != null)
				name = shader.name;
		}
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			name = source.name;
		}
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	// Pixels are kept (RGBA, rows from the bottom) only once something reads or writes them.
	public sealed class Texture2D : Texture
	{
		byte[] px;
		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
		}
		/// <summary>
		/// The format and mip chain are ignored: pixels are always kept as 8-bit RGBA.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		byte[] Pixels { get { if (px == null) px = new byte[w * h * 4]; return px; } }
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h)
				return;
			int i = (y * w + x) * 4;
			var p = Pixels;
			p[i] = Byte(color.r);
			p[i + 1] = Byte(color.g);
			p[i + 2] = Byte(color.b);
			p[i + 3] = Byte(color.a);
		}
		static byte Byte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255); }
		/// <summary>
		/// Does nothing, since pixels live only in the byte array; in Unity, Apply uploads the
		/// changed pixels to the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
		// nothing is rendered: the region read from the screen is blank (opaque black)
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int y = destY; y < destY + (int)source.height; y++)
				for (int x = destX; x < destX + (int)source.width; x++)
					SetPixel(x, y, Color.black);
		}
		public byte[] EncodeToPNG() { return Png.Encode(w, h, Pixels); }
		/// <summary>
		/// Only 8-bit, non-interlaced PNG data loads, through Png.Decode; Unity's LoadImage also
		/// accepts JPEG data. When this returns false, the texture keeps its old size and pixels.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			int nw, nh;
			byte[] p;
			if (!Png.Decode(data, out nw, out nh, out p))
				return false;
			w = nw;
			h = nh;
			px = p;
			return true;
		}
	}

	public sealed class Sprite : Object
	{
		Texture2D tex;
		Rect r;
		Vector2 piv;
		float ppu;
		Sprite() { }
		public Texture2D texture { get { return tex; } }
		public Rect rect { get { return r; } }
		public Vector2 pivot { get { return piv; } }
		public float pixelsPerUnit { get { return ppu; } }
		public Bounds bounds
		{
			get { return new Bounds(new Vector3((r.width / 2 - piv.x) / ppu, (r.height / 2 - piv.y) / ppu, 0), new Vector3(r.width / ppu, r.height / ppu, 0.2f)); }
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			return new Sprite { tex = texture, r = rect, piv = new Vector2(pivot.x * rect.width, pivot.y * rect.height), ppu = pixelsPerUnit };
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1;
		public Font font { get; set; }
		public FontStyle fontStyle { get; set; }
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			var s = (TextMesh)src;
			text = s.text;
			color = s.color;
			fontSize = s.fontSize;
			characterSize = s.characterSize;
			font = s.font;
			fontStyle = s.fontStyle;
		}
	}

	// A dynamic font: nothing is rendered, so no glyph is ever in its texture.
	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public bool dynamic { get { return true; } }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
		{
			info = new CharacterInfo();
			return false;
		}
	}

	public struct CharacterInfo
	{
		public int index;
		public int advance { get; set; }
	}

	// PNG (RGBA, 8 bits) writer and reader for the screenshots.
	internal static class Png
	{
		static uint[] crcTable;

		internal static byte[] Encode(int w, int h, byte[] rgba)
		{
			var raw = new byte[h * (1 + w * 4)];
			for (int r = 0; r < h; r++)
				Buffer.BlockCopy(rgba, (h - 1 - r) * w * 4, raw, r * (1 + w * 4) + 1, w * 4);
			var z = new MemoryStream();
			z.WriteByte(0x78);
			z.WriteByte(0x9C);
			using (var d = new DeflateStream(z, CompressionMode.Compress, true))
				d.Write(raw, 0, raw.Length);
			uint adler = Adler32(raw);
			z.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
			var ihdr = new byte[13];
			Put(ihdr, 0, (uint)w);
			Put(ihdr, 4, (uint)h);
			ihdr[8] = 8;
			ihdr[9] = 6;
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Put(byte[] b, int i, uint v)
		{
			b[i] = (byte)(v >> 24);
			b[i + 1] = (byte)(v >> 16);
			b[i + 2] = (byte)(v >> 8);
			b[i + 3] = (byte)v;
		}
		static uint Get(byte[] b, int i) { return (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]); }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			Put(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
				b[4 + i] = (byte)type[i];
			Buffer.BlockCopy(data, 0, b, 8, data.Length);
			Put(b, 8 + data.Length, Crc(b, 4, 4 + data.Length));
			s.Write(b, 0, b.Length);
		}
		static uint Crc(byte[] b, int start, int count)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			uint crc = 0xFFFFFFFF;
			for (int i = start; i < start + count; i++)
				crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFF;
		}
		static uint Adler32(byte[] b)
		{
			uint a = 1, s = 0;
			foreach (var x in b)
			{
				a = (a + x) % 65521;
				s = (s + a) % 65521;
			}
			return s << 16 | a;
		}

		internal static bool Decode(byte[] data, out int w, out int h, out byte[] rgba)
		{
			w = h = 0;
			rgba = null;
			if (data == null || data.Length < 33 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47)
				return false;
			int depth = 0, type = 0, interlace = 0;
			byte[] palette = null, trns = null;
			var idat = new MemoryStream();
			for (int i = 8; i + 8 <= data.Length; )
			{
				int len = (int)Get(data, i);
				string ct = System.Text.Encoding.ASCII.GetString(data, i + 4, 4);
				if (len < 0 || i + 12 + len > data.Length)
					return false;
				if (ct == "IHDR")
				{
					w = (int)Get(data, i + 8);
					h = (int)Get(data, i + 12);
					depth = data[i + 16];
					type = data[i + 17];
					interlace = data[i + 20];
				}
				else if (ct == "PLTE")
					palette = Slice(data, i + 8, len);
				else if (ct == "tRNS")
					trns = Slice(data, i + 8, len);
				else if (ct == "IDAT")
					idat.Write(data, i + 8, len);
				else if (ct == "IEND")
					break;
				i += 12 + len;
			}
			int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
			if (depth != 8 || interlace != 0 || channels == 0 || w <= 0 || h <= 0 || idat.Length < 2 || (type == 3 && palette == null))
				return false;
			int stride = w * channels;
			var raw = new byte[h * (stride + 1)];
			try
			{
				using (var d = new DeflateStream(new MemoryStream(idat.ToArray(), 2, (int)idat.Length - 2), CompressionMode.Decompress))
				{
					int read = 0, n;
					while (read < raw.Length && (n = d.Read(raw, read, raw.Length - read)) > 0)
						read += n;
					if (read < raw.Length)
						return false;
				}
			}
			catch (InvalidDataException)
			{
				return false;
			}
			var prev = new byte[stride];
			var line = new byte[stride];
			rgba = new byte[w * h * 4];
			for (int r = 0; r < h; r++)
			{
				int f = raw[r * (stride + 1)];
				Buffer.BlockCopy(raw, r * (stride + 1) + 1, line, 0, stride);
				for (int x = 0; x < stride; x++)
				{
					int a = x >= channels ? line[x - channels] : 0, b = prev[x], c = x >= channels ? prev[x - channels] : 0;
					int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
					line[x] = (byte)(line[x] + add);
				}
				int o = (h - 1 - r) * w * 4;
				for (int x = 0; x < w; x++, o += 4)
				{
					int s = x * channels;
					switch (type)
					{
						case 0: rgba[o] = rgba[o + 1] = rgba[o + 2] = line[s]; rgba[o + 3] = 255; break;
						case 2: rgba[o] = line[s]; rgba[o + 1] = line[s + 1]; rgba[o + 2] = line[s + 2]; rgba[o + 3] = 255; break;
						case 3:
							int p = line[s] * 3;
							if (p + 2 < palette.Length)
							{
								rgba[o] = palette[p];
								rgba[o + 1] = palette[p + 1];
								rgba[o + 2] = palette[p + 2];
							}
							rgba[o + 3] = trns != null && line[s] < trns.Length ? trns[line[s]] : (byte)255;
							break;
						case 4: rgba[o] = rgba[o + 1] = rgba[o + 2] = line[s]; rgba[o + 3] = line[s + 1]; break;
						default: Buffer.BlockCopy(line, s, rgba, o, 4); break;
					}
				}
				var t = prev;
				prev = line;
				line = t;
			}
			return true;
		}
		static byte[] Slice(byte[] b, int start, int len)
		{
			var r = new byte[len];
			Buffer.BlockCopy(b, start, r, 0, len);
			return r;
		}
		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}

		// width and height from a PNG or JPEG header (1x1 when unknown)
		internal static void Size(byte[] d, out int w, out int h)
		{
			w = h = 1;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50)
			{
				w = (int)Get(d, 16);
				h = (int)Get(d, 20);
				return;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
				return;
			for (int i = 2; i + 9 < d.Length && d[i] == 0xFF; )
			{
				int m = d[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return;
				}
				i += 2 + (d[i + 2] << 8 | d[i + 3]);
			}
		}
	}
}
