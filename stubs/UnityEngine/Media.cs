// Stand-in for the Unity engine API (UnityEngine): audio (plays nothing), renderers, materials, meshes, textures,
// text assets. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		// Host-facing: the clips given to PlayOneShot, oldest first (the last 32).
		public readonly List<AudioClip> OneShots = new List<AudioClip>();
		/// <summary>
		/// isPlaying turns true here and never turns false again, because no time passes and there
		/// is no Stop. In the engine it goes false once a non-looping clip ends.
		/// </summary>
		public void Play() => isPlaying = clip != null;
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			OneShots.Add(clip);
			if (OneShots.Count > 32) OneShots.RemoveAt(0);
		}
	}

	public class Material : Object
	{
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Material() { name = ""; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
	}

	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		int owner;
		public bool enabled { get; set; } = true;
		// As the engine, reading material(s) gives this renderer its own copies first (once; also after Instantiate).
		void Own()
		{
			int id = RuntimeHelpers.GetHashCode(this);
			if (owner == id) return;
			mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
			owner = id;
		}
		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material[] materials
		{
			get { Own(); return (Material[])mats.Clone(); }
			set { mats = (Material[])(value ?? new Material[0]).Clone(); owner = RuntimeHelpers.GetHashCode(this); }
		}
		public Material material
		{
			get { Own(); return mats.Length > 0 ? mats[0] : null; }
			set { Own(); sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		int[] tris = new int[0];
		public Mesh() { name = ""; }
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])(value ?? new Vector3[0]).Clone(); }
		public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])(value ?? new int[0]).Clone(); }
		public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices = true)
		{
			var v = new List<Vector3>();
			var t = new List<int>();
			foreach (var c in combine)
			{
				if (c.mesh == null) continue;
				int b = v.Count;
				foreach (var p in c.mesh.verts) v.Add(useMatrices ? c.transform.MultiplyPoint(p) : p);
				foreach (var i in c.mesh.tris) t.Add(b + i);
			}
			verts = v.ToArray();
			tris = t.ToArray();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Returns the shared mesh itself and creates one only when none is set. The engine's
		/// getter instead hands back a duplicate of a shared mesh, owned by this filter.
		/// </summary>
		public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			name = "";
			this.width = width;
			this.height = height;
			this.format = format;
		}
		/// <summary>
		/// Both methods are empty, so the texture never takes pixels from the screen and
		/// EncodeToPNG always gives blank pixels. The engine's ReadPixels copies screen pixels into
		/// the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		// A real PNG of blank pixels (8-bit RGB for RGB24, else RGBA).
		public byte[] EncodeToPNG()
		{
			int ch = format == TextureFormat.RGB24 ? 3 : 4;
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + width * ch];
				for (int y = 0; y < height; y++) zs.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)width);
			BigEndian(ihdr, 4, (uint)height);
			ihdr[8] = 8;
			ihdr[9] = (byte)(ch == 3 ? 2 : 6);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			data.CopyTo(b, 8);
			uint c = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				c ^= b[i];
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			BigEndian(b, 8 + data.Length, ~c);
			s.Write(b, 0, b.Length);
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string text) { name = ""; data = Encoding.UTF8.GetBytes(text ?? ""); }
		public string text => Encoding.UTF8.GetString(data);
		public override string ToString() => text;
	}
}
