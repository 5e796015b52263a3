/*
 * Saves and loads Game objects with BinaryFormatter, and also handles raw save bytes, the log file
 * and the continue save. Every location comes from one naming chain: GetSaveFolder, then
 * GetFilePrefix, then GetSaveFileFullName. The Steam Cloud name is the same chain without the
 * folder, so a name written by one method is found by the others. UseSteamCloud is read on each
 * call to choose between SteamRemoteStorage and local files. Loading checks every type through
 * GameTypeBinder and resolves assemblies through OnAssemblyResolve only while Deserialize runs. A
 * continue save that fails to load is removed, and the log file with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Steamworks;
using System.Reflection;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class GameSerializer
	{
		/// <summary>
		/// Read afresh by every method here to pick the storage branch; its getter returns the
		/// local false.
		/// </summary>
		private static bool UseSteamCloud
		{
			get
			{
				bool useSteamCloud = false;
				return useSteamCloud;
			}
		}



		public static bool HasContinue()
		{
			// The result is a bare name, not a path, so this only says whether the continue save
			// exists in the current storage and prefix context.
			return (GetContinueFileName() != null);
		}

		public static void RemoveContinue()
		{
			// Deletes by pattern rather than by one exact name, then deletes the log file in
			// either storage case.
			Debug.Log("RemoveContinue");

			if (UseSteamCloud)
			{
				// kind of a hack since we don't have access to the game model. do a prefix search
				int numFiles = SteamRemoteStorage.GetFileCount();
				List<string> filenamesToDelete = new List<string>();
				// Filled by GetFileNameAndSize as an out value; only the returned name is used.
				int fileSize = 0;

				// find all cloud filenames with the continue flag
				for (int i = 0; i < numFiles; i++)
				{
					string filename = SteamRemoteStorage.GetFileNameAndSize(i, out fileSize);
					if (ShouldDeleteSaveFile(filename))
					{
						filenamesToDelete.Add(filename);
					}
				}

				// delete them
				foreach(string filename in filenamesToDelete)
				{
					try
					{
						bool success = SteamRemoteStorage.FileDelete(filename);
						if (!success)
						{
							Debug.LogWarning("Failed to delete Steam Cloud file: " + filename);
						}
					}
					catch (Exception e)
					{
						Debug.LogError("Failed to delete Steam Cloud continue file: " + filename + " Reason: " + e);
					}
				}
			}
			else
			{
				// Directory.GetFiles returns full paths, so the name is split off before matching,
				// but the full path is what gets deleted.
				string[] existingFiles = Directory.GetFiles(Application.persistentDataPath);
				foreach (string filename in existingFiles)
				{
					string n = Path.GetFileName(filename);
					if (ShouldDeleteSaveFile(n))
					{
						// Each delete has its own try, so one locked file does not stop the rest
						// from being removed.
						try
						{
							Debug.Log("Deleting continue file: " + filename);
							File.Delete(filename);
						}
						catch (Exception e)
						{
							Debug.LogError("Failed to delete continue file. Reason: " + e);
						}
					}
				}
			}

			// delete log too
			string logPath = GetLogFilePath();
			// Both branches end here, so the log is removed whether the saves were in the cloud or
			// on disk.
			if (File.Exists(logPath))
			{
				try
				{
					File.Delete(logPath);
				}
				catch (Exception e)
				{
					Debug.LogError("Failed to delete log file. Reason: " + e);
				}
			}
		}

		private static bool ShouldDeleteSaveFile(string filename)
		{
			// All three tests must pass: the name starts with the current multiplayer prefix,
			// contains the save-name prefix anywhere, and ends with the save suffix. Outside a
			// room the prefix is empty and StartsWith("") is true, so the first test passes for
			// every name.
			return filename.StartsWith(GetFilePrefix()) && filename.Contains(GameConstants.SaveGameFilenamePrefix) && filename.EndsWith(GameConstants.SaveGameSuffix);
		}

		private static bool SaveGameToPath(Game game, string path, bool quiet, bool allowCloudSave = true)
		{
			// Called here and in LoadGame, so the variable is set before any formatter is used.
			SetEnvironmentVariables();

			bool success = false;
			Stream stream = null;

			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				// Simple style writes assembly names without version details. LoadGame sets the
				// same style.
				formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;

				if (allowCloudSave && UseSteamCloud)
				{
					// strip the folder path
					path = Path.GetFileName(path);

					// serialize the game into a memory buffer
					MemoryStream ms = new MemoryStream();
					stream = ms;
					formatter.Serialize(ms, game);

					// now save to cloud
					success = SteamRemoteStorage.FileWrite(path, ms.GetBuffer(), (int)ms.Length);

					if (!success)
					{
						Debug.LogWarning("Failure saving to Steam Cloud: " + path);
					}
				}
				else
				{
					// serialize just to a file
					FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
					stream = fs;
					formatter.Serialize(stream, game);
					// Reached only after Serialize returns, so any exception leaves success false.
					success = true;
				}

				if (!quiet)
				{
					// Read before the finally block closes the stream, while Length is still
					// available.
					Debug.Log("Serialized game is " + stream.Length + " bytes");

					if (success)
					{
						Debug.Log("Successfully saved game to " + path);
					}
				}
			}
			catch (SerializationException e)
			{
				Debug.LogError("Failed to serialize. Reason: " + e);
			}
			catch (IOException e)
			{
				Debug.LogError("Failed to create file. Reason: " + e);
			}
			catch (Exception e)
			{
				Debug.LogError("Failed to save for some other reason: " + e);
			}
			finally
			{
				// Stream is null when the FileStream constructor itself throws, so this check
				// prevents a second exception in finally.
				if (stream != null)
					stream.Close();
			}

			return success;
		}

		public static bool SaveGame(Game game, string name, bool quiet)
		{
			// For example, name " continue " becomes folder + prefix + SaveGameFilenamePrefix +
			// "continue" + SaveGameSuffix, because GetSaveFileFullName trims the name.
			string path = GetSaveFilePath(name);
			return SaveGameToPath(game, path, quiet);
		}

		public static bool SaveForFutureStatistics(Game game)
		{
			// DateTime.Now.ToBinary gives a long that differs for each moment, so each finished
			// game gets its own file. The end-game prefix comes before the multiplayer prefix.
			string path = GetSaveFolder() + GameConstants.EndGameFilenamePrefix + GetFilePrefix() + DateTime.Now.ToBinary() + GameConstants.SaveGameSuffix;
			// allowCloudSave is false, so these files are always written locally. quiet is false,
			// so the size is logged.
			return SaveGameToPath(game, path, false, false);
		}

		public static bool HasPastGames()
		{
			string path = GetSaveFolder();
			// Counts every file with the save suffix in the folder, including continue and
			// end-game files, whatever their prefix.
			string[] saveFiles = System.IO.Directory.GetFiles(path, "*" + GameConstants.SaveGameSuffix);

			return (saveFiles.Length > 0);
		}

		public static Game LoadContinue()
		{
			string path = GetContinueFileName();
			Game game = LoadGame(path);
			if (game == null)
			{
				// A null game means the file could not be read or did not hold a Game, so the
				// continue files and the log are removed. This also covers the case where no
				// continue file exists and the name is null.
				RemoveContinue();
			}

			return game;
		}

		// expects name to not have a path and not include the suffix
		public static Game LoadGame(string name)
		{
			SetEnvironmentVariables();
			Stream stream = null;
			Game game = null;

			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
				// Every type named in the stream must pass GameTypeBinder, or Deserialize throws
				// and the load returns null.
				formatter.Binder = new GameTypeBinder();

				if (UseSteamCloud)
				{
					// hack: the way steam gets hold of a filename is through the UI, 
					// which means that any suffix will be added or removed.
					// so we make a special "save cloud" name that is what the real filename is.
					string cloudName = GetSaveFileSteamCloudName(name);
					int numBytes = SteamRemoteStorage.GetFileSize(cloudName);
					// The buffer is sized from the reported cloud size. A short read is only
					// logged, and deserializing the rest of the buffer may then fail.
					byte[] buffer = new byte[numBytes];
					MemoryStream ms = new MemoryStream(buffer, true);
					stream = ms;
					int numBytesRead = SteamRemoteStorage.FileRead(cloudName, buffer, numBytes);
					if (numBytes != numBytesRead)
					{
						Debug.Log("Steam Cloud size should be " + numBytes + " but read " + numBytesRead);
					}
				}
				else
				{
					string path = GetSaveFilePath(name);
					FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
					stream = fs;
				}

				// The handler is added just before Deserialize and removed in finally. Removing a
				// handler that was never added does nothing, so an earlier failure is harmless.
				AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
				// The "as" cast yields null when the stream holds some other object, and callers
				// treat that the same as a failed load.
				game = formatter.Deserialize(stream) as Game;

				Debug.Log("Successfully loaded game from " + name);
			}
			catch (Exception e)
			{
				Debug.LogError("Failed to load game. Reason: " + e);
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
				if (stream != null)
					stream.Close();
			}

			return game;
		}

		public static byte[] ReadGameData(string name)
		{
			// Returns the file's bytes unparsed, or null on any failure, so callers must check for
			// null.
			byte[] data = null;
			try
			{
				if (UseSteamCloud)
				{
					string cloudName = GetSaveFileSteamCloudName(name);
					int numBytes = SteamRemoteStorage.GetFileSize(cloudName);
					data = new byte[numBytes];
					int numBytesRead = SteamRemoteStorage.FileRead(cloudName, data, numBytes);
					if (numBytes != numBytesRead)
					{
						Debug.Log("Steam Cloud size should be " + numBytes + " but read " + numBytesRead);
					}
				}
				else
				{
					string path = GetSaveFilePath(name);
					data = File.ReadAllBytes(path);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Failed to read game data. Reason: " + e);
			}

			return data;
		}

		public static bool WriteGameData(string name, byte[] bytes)
		{
			bool success = false;

			try
			{
				if (UseSteamCloud)
				{
					string cloudName = GetSaveFileSteamCloudName(name);
					// A null bytes array throws here, as it does in File.WriteAllBytes; the
					// general catch turns that into a false result.
					success = SteamRemoteStorage.FileWrite(cloudName, bytes, bytes.Length);

					if (!success)
					{
						Debug.LogWarning("Failure saving to Steam Cloud: " + cloudName);
					}
				}
				else
				{
					string path = GetSaveFilePath(name);
					File.WriteAllBytes(path, bytes);
					success = true;
				}
			}
			catch (IOException e)
			{
				Debug.LogError("Failed to create file. Reason: " + e);
			}
			catch (Exception e)
			{
				Debug.LogError("Failed to save for some other reason: " + e);
			}

			return success;
		}

		private static string GetSaveFolder()
		{
			return Application.persistentDataPath + Path.DirectorySeparatorChar;
		}

		public static string GetSaveFileFullName(string name)
		{
			// Trim removes surrounding spaces, so " a " and "a" name the same save.
			return GameConstants.SaveGameFilenamePrefix + name.Trim() + GameConstants.SaveGameSuffix;
		}

		public static string GetSaveFileSteamCloudName(string name)
		{
			return GetFilePrefix() + GetSaveFileFullName(name);
		}

		public static string GetSaveFilePath(string name)
		{
			return GetSaveFolder() + GetFilePrefix() + GetSaveFileFullName(name);
		}

		public static string GetLogFilePath()
		{
			// Shares the multiplayer prefix, so single-player and multiplayer logs are kept apart.
			return GetSaveFolder() + GetFilePrefix() + GameConstants.LogFilename;
		}

		public static string GetLogCopyFilePath()
		{
			return GetSaveFolder() + GetFilePrefix() + GameConstants.LogCopyFilename;
		}

		public static string GetFilePrefix()
		{
			string result = string.Empty;
			if (MultiplayerManager.IsInRoom)
			{
				// While in a multiplayer room, every save, log and cloud name gets this prefix, so
				// those files stay separate from single-player ones.
				result += "multiplayer-";
			}

			return result;
		}

		public static void CopyLogFile()
		{
			try
			{
				string path = GetLogFilePath();
				if (File.Exists(path))
				{
					// The true argument overwrites an earlier copy.
					File.Copy(path, GetLogCopyFilePath(), true);
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		public static bool DoesSaveFilenameExist(string name)
		{
			bool exists = false;

			if (UseSteamCloud)
			{
				string cloudName = GetSaveFileSteamCloudName(name);
				exists = SteamRemoteStorage.FileExists(cloudName);
			}
			else
			{
				string path = GetSaveFilePath(name);
				exists = File.Exists(path);
			}

			return exists;
		}

		public static void DeleteSaveFilename(string name)
		{
			if (UseSteamCloud)
			{
				string cloudName = GetSaveFileSteamCloudName(name);
				bool success = SteamRemoteStorage.FileDelete(cloudName);
				if (!success)
				{
					Debug.LogWarning("Failed to delete Steam Cloud file: " + cloudName);
				}
			}
			else
			{
				string path = GetSaveFilePath(name);
				try
				{
					// File.Delete does not throw for a missing file, so only real failures such as
					// a locked file reach the catch.
					File.Delete(path);
				}
				catch (Exception e)
				{
					Debug.LogError("Failed to delete save file. Reason: " + e);
				}
			}
		}

		public static string GetContinueFileName()
		{
			// Yields the name that LoadGame and the other helpers expect, not a path.
			string path = GameConstants.ContinueFilename;
			bool exists = DoesSaveFilenameExist(path);
			if (exists)
			{
				return path;
			}

			return null;
		}

		private static void SetEnvironmentVariables()
		{
			// serialization hax. The following environment variable is required for the binary serializer not to crap out 
			// see here: https://connect.microsoft.com/VisualStudio/feedback/ViewFeedback.aspx?FeedbackID=348450
			Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		}

		// AUGH: http://stackoverflow.com/questions/864230/deserializing-assembly-qualified-type-names
		private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs reArgs)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				AssemblyName assemblyName = assembly.GetName();
				if (reArgs.Name.StartsWith(assemblyName.Name))
				{
					return assembly;
				}
			}
			return null;
		}

		/// <summary>
		/// A saved game may come from another player (a resync) or be changed on disk, so it may
		/// name only the engine's own types, and the primitives, strings, arrays and generic
		/// collections that hold them; any other type stops the load.
		/// </summary>
		private class GameTypeBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Built as "type, assembly" so Type.GetType can search the named assembly. A type
				// it cannot find gives null, and the load is refused.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == null || !IsGameType(type))
				{
					throw new SerializationException("A saved game may not hold " + typeName);
				}
				return type;
			}

			private static bool IsGameType(Type type)
			{
				if (type.IsArray)
				{
					// Checks the element type, so Game[] passes and object[] does not.
					return IsGameType(type.GetElementType());
				}
				if (type.IsGenericType)
				{
					// Checks every generic argument in turn. For example, List<int> passes, while
					// a generic type outside System.Collections.Generic fails even when its
					// arguments pass.
					return type.Namespace == "System.Collections.Generic" && type.GetGenericArguments().All(IsGameType);
				}
				return type.Assembly == typeof(Game).Assembly || type.IsPrimitive || type == typeof(string);
			}
		}

		public static void MigrateContinueFiles()
		{
			// This works on local files only and does not consult UseSteamCloud. The key is
			// deleted whether or not the copy succeeds, so the migration runs once.
			if (PlayerPrefsX.HasKey(GameConstants.ContinuePlayerPrefsKey))
			{
				// continue file is supposed to be "continue". it was previously the game id.
				// migrate it to "continue"
				string oldGameID = PlayerPrefsX.GetString(GameConstants.ContinuePlayerPrefsKey);
				string oldFilePath = GetSaveFilePath(oldGameID);
				Debug.Log("MigrateContinueFiles: Continue file path: " + oldFilePath);
				if (File.Exists(oldFilePath))
				{
					string newFilePath = GetSaveFilePath(GameConstants.ContinueFilename);
					Debug.Log("MigrateContinueFiles: Copying continue file from " + oldFilePath + " to " + newFilePath);
					try
					{
						// There is no overwrite flag, so an existing new continue file makes Copy
						// throw. The old file is left in place and a warning is logged.
						File.Copy(oldFilePath, newFilePath);
					}
					catch (Exception e)
					{
						Debug.LogWarning("MigrateContinueFiles: Could not copy continue file: " + e);
					}
				}

				// in either case, remove the previous game id from the pref
				PlayerPrefsX.DeleteKey(GameConstants.ContinuePlayerPrefsKey);
			}
		}
	}
}
