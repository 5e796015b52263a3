// Stand-in for Steamworks.SteamRemoteStorage (Steamworks.NET): the "cloud" is a folder, SteamRemoteStorage
// under Unity's persistentDataPath.
using System;
using System.IO;
using System.Linq;

namespace Steamworks
{
	public static class SteamRemoteStorage
	{
		private static string Folder
		{
			get
			{
				string folder = Path.Combine(UnityEngine.Application.persistentDataPath, "SteamRemoteStorage");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		private static string PathOf(string fileName)
		{
			return Path.Combine(Folder, fileName);
		}

		public static bool FileExists(string fileName)
		{
			return File.Exists(PathOf(fileName));
		}

		public static int GetFileSize(string fileName)
		{
			return FileExists(fileName) ? (int)new FileInfo(PathOf(fileName)).Length : 0;
		}

		/// <summary>Reads up to count bytes of the file into data; gives the number read (0 when missing).</summary>
		public static int FileRead(string fileName, byte[] data, int count)
		{
			if (!FileExists(fileName))
			{
				return 0;
			}
			byte[] bytes = File.ReadAllBytes(PathOf(fileName));
			int read = Math.Min(count, bytes.Length);
			Array.Copy(bytes, data, read);
			return read;
		}

		public static bool FileWrite(string fileName, byte[] data, int count)
		{
			// This returns true whenever the write does not throw, but Steam's FileWrite can
			// answer false, for example when the cloud quota is exceeded.
			File.WriteAllBytes(PathOf(fileName), data.Take(count).ToArray());
			return true;
		}

		public static bool FileDelete(string fileName)
		{
			if (!FileExists(fileName))
			{
				return false;
			}
			File.Delete(PathOf(fileName));
			return true;
		}

		public static int GetFileCount()
		{
			return Files().Length;
		}

		public static string GetFileNameAndSize(int index, out int fileSize)
		{
			string[] files = Files();
			fileSize = (int)new FileInfo(files[index]).Length;
			return Path.GetFileName(files[index]);
		}

		private static string[] Files()
		{
			return Directory.GetFiles(Folder).OrderBy(f => f, StringComparer.Ordinal).ToArray();
		}
	}
}
