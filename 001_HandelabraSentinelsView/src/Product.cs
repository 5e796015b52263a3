/*
 * Holds one downloadable product read from a JSON object: its expansion list, per-store
 * identifiers and sizes, title and display data. The constructor reads "available",
 * "expansionIdentifiers" and "title" without checking for them, and reads every other field only
 * when its key is present, so absent optional fields stay null. The derived UnibillIdentifier,
 * DownloadSize and InstalledSize return the Google and Android values, and the store manager and
 * the product model use these to match products to store items.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;

namespace Handelabra.Sentinels.View
{
	public class Product
	{
		private List<string> _expansionIdentifiers = new List<string>();
		private List<uint> _includedSteamAppIDs = new List<uint>();
		
		public Product(string identifier, JSONObject jsonObject)
		{
			Identifier = identifier;
			Available = jsonObject.GetBoolean("available");
			
			var jsonExpansionIdentifierArray = jsonObject.GetArray("expansionIdentifiers");
			_expansionIdentifiers.AddRange(jsonExpansionIdentifierArray.Select(i => i.Str));

			if (jsonObject.ContainsKey("steamAppID")) {
				// JSON numbers are read as doubles and cast, so a fractional value such as 12.7
				// becomes 12.
				SteamAppID = (uint)jsonObject.GetNumber("steamAppID");
			}

			if (jsonObject.ContainsKey("steamPackageID")) {
				SteamPackageID = (uint)jsonObject.GetNumber("steamPackageID");
			}

			if (jsonObject.ContainsKey("includedSteamAppIDs")) {
				var includedSteamAppIDsJson = jsonObject.GetArray("includedSteamAppIDs");
				// Each element is cast to uint the same way, dropping any fractional part.
				_includedSteamAppIDs.AddRange(includedSteamAppIDsJson.Select(i => (uint)i.Number));
			}
			
			if (jsonObject.ContainsKey("iOSProductID")) {
				iOSProductID = jsonObject.GetString("iOSProductID");
			}

			if (jsonObject.ContainsKey("iOSDownloadSize")) {
				iOSDownloadSize = (int)jsonObject.GetNumber("iOSDownloadSize");
			}

			if (jsonObject.ContainsKey("iOSInstalledSize")) {
				iOSInstalledSize = (int)jsonObject.GetNumber("iOSInstalledSize");
			}
			
			if (jsonObject.ContainsKey("googleProductID")) {
				GoogleProductID = jsonObject.GetString("googleProductID");
			}

			if (jsonObject.ContainsKey("amazonSKU"))
			{
				AmazonSKU = jsonObject.GetString("amazonSKU");
			}
			
			if (jsonObject.ContainsKey("androidDownloadSize")) {
				AndroidDownloadSize = (int)jsonObject.GetNumber("androidDownloadSize");
			}

			if (jsonObject.ContainsKey("androidInstalledSize")) {
				AndroidInstalledSize = (int)jsonObject.GetNumber("androidInstalledSize");
			}
			
			Title = jsonObject.GetString("title");

			if (jsonObject.ContainsKey("description")) {
				Description = jsonObject.GetString("description");
			}

			if (jsonObject.ContainsKey("backgroundColor")) {
				BackgroundColor = jsonObject.GetString("backgroundColor");
			}
		}
		
		public string Identifier { get; private set; }

		public IEnumerable<string> ExpansionIdentifiers
		{
			get {
				return _expansionIdentifiers;
			}
		}

		/// <summary>
		/// The expansion whose asset bundle this product downloads: its first listed expansion, or
		/// null when it lists none.
		/// </summary>
		public string Expansion
		{
			get {
				return _expansionIdentifiers.FirstOrDefault();
			}
		}
		
		public uint? SteamAppID { get; private set; }

		public uint? SteamPackageID { get; private set; }

		public IEnumerable<uint> IncludedSteamAppIDs
		{
			get {
				return _includedSteamAppIDs;
			}
		}
		
		public string iOSProductID { get; private set; }

		public int? iOSDownloadSize { get; private set; }

		public int? iOSInstalledSize { get; private set; }
		
		public string GoogleProductID { get; private set; }

		public string AmazonSKU { get; private set; }

		public int? AndroidDownloadSize { get; private set; }

		public int? AndroidInstalledSize { get; private set; }

		public string Title { get; private set; }

		public string Description { get; private set; }
		
		public bool Available { get; private set; }

		public string BackgroundColor { get; private set; }

		/// <summary>
		/// Returns null when the product has no Unibill identifier. If Unibiller reports no path,
		/// one is built under Application.persistentDataPath; for example, identifier "pack1" gives
		/// persistentDataPath/unibill-content/pack1/content/.
		/// </summary>
		public string UnibillerDownloadPath
		{
			get {
				string path = null;

				if (UnibillIdentifier != null)
				{
					path = Unibiller.GetDownloadableContentPathFor(UnibillIdentifier);
					if (string.IsNullOrEmpty(path))
					{
						// I don't think this is supposed to happen, but reportedly sometimes it does
						DebugLogger.LogForAmazon("Product: Using UnibillerDownloadPath workaround");
						path = System.IO.Path.Combine(Application.persistentDataPath, string.Format("unibill-content/{0}/content/", UnibillIdentifier));
					}
				}
				
				return path;
			}
		}
		
		/// <summary>
		/// Always the GoogleProductID, so a product without one has no Unibill identifier.
		/// ProductDataModel.FindProductByUnibillerID matches on the same field.
		/// </summary>
		public string UnibillIdentifier
		{
			get {
				string identifier = null;

				identifier = GoogleProductID;

				return identifier;
			}
		}

		/// <summary>
		/// Always the Android download size, which is null when "androidDownloadSize" was missing
		/// from the JSON.
		/// </summary>
		public int? DownloadSize
		{
			get
			{
				int? downloadSize = null;

				downloadSize = AndroidDownloadSize;

				return downloadSize;
			}
		}

		/// <summary>
		/// Always the Android installed size, which is null when "androidInstalledSize" was
		/// missing.
		/// </summary>
		public int? InstalledSize
		{
			get
			{
				int? installedSize = null;

				installedSize = AndroidInstalledSize;

				return installedSize;
			}
		}
		
		/// <summary>
		/// Shows both the JSON key and the store identifier, since log lines from the store use the
		/// latter.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[Product: Identifier={0}, UnibillIdentifier={1}]", Identifier, UnibillIdentifier);
		}
	}
}
