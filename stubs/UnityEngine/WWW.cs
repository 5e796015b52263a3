// Stands in for Unity's engine API: WWW. There is no network here: every request is done at once with the error
// "no network", and no address is ever contacted.
namespace UnityEngine
{
	public class WWW : System.IDisposable
	{
		public readonly string url;

		public WWW(string url) { this.url = url; }

		public bool isDone { get { return true; } }
		public string error { get { return "no network"; } }
		public byte[] bytes { get { return new byte[0]; } }
		public int bytesDownloaded { get { return 0; } }
		public Texture2D texture { get { return new Texture2D(2, 2) { name = this.url }; } }
		public Texture2D textureNonReadable { get { return this.texture; } }

		public void Dispose() { }
	}
}
