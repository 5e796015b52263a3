// Stands in for Unity's engine API: assets (text, textures, audio clips, materials, asset bundles).
// Art is a blank placeholder: it has a name, nothing is drawn or played.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text
		{
			get
			{
				int skip = this.data.Length >= 3 && this.data[0] == 0xEF && this.data[1] == 0xBB && this.data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(this.data, skip, this.data.Length - skip);
			}
		}
		public override string ToString() { return this.text; }
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public byte[] EncodeToPNG() { return new byte[0]; }
		public byte[] EncodeToJPG(int quality) { return new byte[0]; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { }
		public void DiscardContents() { }
	}

	public class Material : Object
	{
	}

	public class AudioClip : Object
	{
		public float length { get; }
	}

	public class AssetBundle : Object
	{
		/// <summary>The asset bundle files are not Unity's: nothing can be read out of one, so there is no bundle.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			if (File.Exists(path)) Debug.LogWarning("AssetBundle.CreateFromFile: cannot read Unity asset bundles: " + path);
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object { return null; }

	}
}
