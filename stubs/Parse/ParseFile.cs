// Stand-in for Parse.ParseFile (Parse SDK): a file kept in a folder of the process's temp dir once saved.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseFile
	{
		private readonly byte[] data;

		public string Name { get; private set; }
		/// <summary>Where the saved file is (a file: URI); null until saved.</summary>
		public Uri Url { get; private set; }

		public ParseFile(string name, byte[] data)
		{
			Name = name;
			this.data = data;
		}

		public Task SaveAsync()
		{
			string folder = Path.Combine(Path.GetTempPath(), "ParseFiles", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, Name);
			File.WriteAllBytes(path, data);
			Url = new Uri(path);
			return Task.FromResult(true);
		}
	}
}
