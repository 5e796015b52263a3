using System;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class AwardRecordDataModel
	{
		private const string AwardFileName = "awards.json";

		#region serializationtest

		public AwardRecordDataModel ()
		{

			string json = null;
			if (UseSteamCloud) {
				Debug.Log("Loading file from Steam Cloud: " + AwardFileName);
				try {
					if (Steamworks.SteamRemoteStorage.FileExists(AwardFileName)) {
						int fileSize = Steamworks.SteamRemoteStorage.GetFileSize(AwardFileName);
						Debug.Log("File size: " + fileSize);
						byte[] bytes = new byte[fileSize];
						int count = Steamworks.SteamRemoteStorage.FileRead(AwardFileName, bytes, fileSize);
						if (fileSize != count) {
							Debug.Log("Steam Cloud size should be " + fileSize + " but read " + count);
						}
						else {
							json = System.Text.Encoding.UTF8.GetString(bytes);
						}
					}
					else {
						Debug.Log("File does not exist in Steam Cloud.");
					}
				}
				catch (System.Exception e) {
					Debug.LogError("Error loading AwardRecordDataModel from Steam Cloud at " + AwardFileName);
					Debug.LogException(e);
				}
			}
			else {
				string path = System.IO.Path.Combine(Application.persistentDataPath, AwardFileName);
				Debug.Log("Loading file from path: " + path);
				try {
					if (File.Exists(path)) {
						json = System.IO.File.ReadAllText(path);
					}
					else {
						Debug.Log("File does not exist.");
					}
				}
				catch (System.Exception e) {
					Debug.LogError("Error loading AwardRecordDataModel from " + path);
					Debug.LogException(e);
				}
			}

			if (!string.IsNullOrEmpty(json)) {
				LoadFromJSON(json);
			}
		}

		[NonSerialized] Dictionary<string, PeriodicalAwardRecord> _periodicalAwards = new Dictionary<string, PeriodicalAwardRecord>();

		static bool UseSteamCloud {
			get {
				bool result = false;
#if UNITY_STANDALONE
				result = true;
#endif
				return result;
			}
		}

		public bool Save ()
		{
			bool result = false;

			JSONObject jsonObj = ToJSON();
			string jsonText = jsonObj.ToString();

			Debug.Log("Saving text: " + jsonText);

			if (UseSteamCloud) {
				Debug.Log("Saving to Steam Cloud: " + AwardFileName);
				try {
					byte[] bytes = System.Text.Encoding.UTF8.GetBytes(jsonText);
					Debug.Log("Bytes: " + bytes);
					Debug.Log("Length: " + bytes.Length);
					result = Steamworks.SteamRemoteStorage.FileWrite(AwardFileName, bytes, bytes.Length);
					if (!result) {
						Debug.LogWarning("Failure saving AwardRecordDataModel to Steam Cloud: " + AwardFileName);
					}
				}
				catch (System.Exception e) {
					Debug.LogError("Error saving AwardRecordDataModel to Steam Cloud at " + AwardFileName);
					Debug.LogException(e);
				}
			}
			else {
				string path = System.IO.Path.Combine(Application.persistentDataPath, AwardFileName);
				Debug.Log("Saving to path: " + path);
				try {
					System.IO.File.WriteAllText(path, jsonText);
					result = true;
				}
				catch (System.Exception e) {
					Debug.LogError("Error saving AwardRecordDataModel to " + path);
					Debug.LogException(e);
				}
			}

			Debug.Log("Success: " + result);

			return result;
		}

		void LoadFromJSON (string jsonText)
		{
			try {
				_periodicalAwards.Clear();
				JSONObject jsonObj = JSONObject.Parse(jsonText);
				JSONObject periodicalAwards = jsonObj.GetObject("periodicalAwards");
				foreach (var kvp in periodicalAwards)
				{
					PeriodicalAwardRecord record = new PeriodicalAwardRecord(kvp.Key, kvp.Value.Obj);
					_periodicalAwards[kvp.Key] = record;
				}
			}
			catch (System.Exception e) {
				Debug.LogException(e);
			}

		}

		JSONObject ToJSON ()
		{
			JSONObject result = new JSONObject();
			JSONObject periodicalAwards = new JSONObject();
			foreach (var kvp in _periodicalAwards) {
				periodicalAwards[kvp.Key] = kvp.Value.ToJSON();
			}
			result["periodicalAwards"] = periodicalAwards;

			return result;
		}

		public PeriodicalAwardRecord GetPeriodicalAwardRecord(string objectID, bool createIfMissing)
		{
			PeriodicalAwardRecord record = null;
			if (_periodicalAwards.ContainsKey(objectID)) {
				record = _periodicalAwards[objectID];
			}
			else if (createIfMissing) {
				record = new PeriodicalAwardRecord(objectID);
				_periodicalAwards[objectID] = record;
			}
			return record;
		}

		#endregion

	}
}
