using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Parse;

namespace Handelabra.Sentinels.View
{
	public static class NewsHelper
	{
		public static int RefreshInterval = 60; // minimum time in seconds between retrievals
		public static DateTime? LastUpdated { get; private set; } // last time updated, null if not initialized yet
		private static IEnumerable<NewsItem> CachedNewsItems;
		public static NewsItem DisplayNewsItem { get; private set; }
		private static string UpdatedKey = "CachedNewsUpdated";
		private static string CodeKey = "NewsCodeKey";
		private static string ImageCachePrefix = "news-";
		private static string CodeTemplate = "{CODE}";
		private static string SourceTemplate = "{SOURCE}";
		
		public static bool ShouldUpdate
		{
			get
			{
				if (PlayerPrefsX.HasKey(UpdatedKey) && CachedNewsItems != null)
				{
					string updated = PlayerPrefsX.GetString(UpdatedKey);
					long binary = Convert.ToInt64(updated);
					DateTime dateTime = DateTime.FromBinary(binary);
					Debug.Log("last updated was "+dateTime);
					if (dateTime.AddSeconds(RefreshInterval) > DateTime.Now)
					{
						Debug.Log("too soon to update");
						return false;
					}
				}
				return true;
			}
		}

		public static void UpdateNewsItems()
		{
			LastUpdated = null;
			try
			{
				var query = (new ParseQuery<NewsItem>("NewsItem")).WhereGreaterThan("weight", 0);
				int build = CurrentBundleVersion.versionCode;
				string platform = "unknown";
#if UNITY_ANDROID
				platform = "Android";
#endif
				string store = "unknown";
#if UNITY_ANDROID
				store = "Google";
#endif
				var expansions = DLCHelper.AllPurchasedAndDownloadedExpansionIdentifiers;
				var task = query.FindAsync().OnMainThread();
				task.ContinueWith(t =>
				                  {
					if (t.IsFaulted || t.IsCanceled) {
						Debug.LogError("UpdateNewsItems failed: " + t.Exception);
						return;
					}
					var items = t.Result;
					CachedNewsItems = items.Where(n => !(n.ContainsKey("minBuild") && build < n.MinBuild)
					                              && !(n.ContainsKey("maxBuild") && build > n.MaxBuild)
					                              && (!n.ContainsKey("platforms") || n.Platforms.Contains(platform))
					                              && (!n.ContainsKey("stores") || n.Stores.Contains(store))
					                              && (!n.ContainsKey("ownedExpansions") || n.OwnedExpansions.All(e => expansions.Contains(e)))
					                              && (!n.ContainsKey("missingExpansions") || !n.MissingExpansions.Any(e => expansions.Contains(e)))
					                              && (!n.ContainsKey("startDate") || n.StartDate <= DateTime.UtcNow)
					                              && (!n.ContainsKey("endDate") || n.EndDate >= DateTime.UtcNow));
					Debug.Log("Got news items: "+CachedNewsItems.Select(n => n.Title).ToCommaList());
					// select news item based on weighted random
					int totalWeight = CachedNewsItems.Sum(n => n.Weight);
					int selected = UnityEngine.Random.Range(1,totalWeight+1);
					foreach (var newsItem in CachedNewsItems)
					{
						if (selected <= newsItem.Weight)
						{
							DisplayNewsItem = newsItem;
							break;
						}
						else
							selected -= newsItem.Weight;
					}
					if (DisplayNewsItem == null)
					{
						Debug.LogWarning("Somehow didn't select a news item!");
						DisplayNewsItem = CachedNewsItems.LastOrDefault();
					}
					LastUpdated = DateTime.Now;
				});
			}
			catch (Exception e)
			{
				Debug.LogError("Exception querying for news items, Parse is probably not initialized.");
				Debug.LogException(e);
			}
		}

		public static void StoreUpdatedTime()
		{
			var value = Convert.ToString(DateTime.Now.ToBinary());
			PlayerPrefsX.SetString(UpdatedKey, value);
			PlayerPrefsX.Save();
		}


		/// <summary>
		/// Selects the item after the currently displayed one in the collection, wrapping to the first at the end.
		/// </summary>
		public static void DisplayNextItem()
		{
			if (DisplayNewsItem != null && CachedNewsItems != null)
			{
				// this logic looks at the current item and selects the next one after it, with wrapping at the end of the list
				int? index = CachedNewsItems.Select(n => n.ObjectId).IndexOf(DisplayNewsItem.ObjectId);
				if (index != null)
				{
					index = index + 1;
					if (index == CachedNewsItems.Count() && index != null)
						index = 0;
					DisplayNewsItem = CachedNewsItems.ElementAt(index ?? 0);
				}
			}
		}

		public static string CachedNewsImagePath
		{
			get
			{
				var url = DisplayNewsItem.ImageURL;
				if (url != null)
					return Application.temporaryCachePath+"/"+ImageCachePrefix+url.GetHashCode();
				return null;
			}
		}
		
		public static void SaveImage(string path, byte[] bytes)
		{
			if (path != null)
			{
				try
				{
					Debug.Log("Saving news image to "+path);
					File.WriteAllBytes(path, bytes);
				}
				catch (Exception e)
				{
					Debug.LogError("Error saving news image");
					Debug.LogException(e);
				}
			}
		}

		public static Texture2D CachedNewsImageTexture
		{
			get
			{
				string path = CachedNewsImagePath;
				if (path != null && File.Exists(path))
				{
					try
					{
						Debug.Log("Loading cached news image from "+path);
						var bytes = File.ReadAllBytes(path);
						var texture = new Texture2D(4,4);
						texture.LoadImage(bytes);
						return texture;
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				return null;
			}
		}

		public static string ReplaceURLTemplates(string url)
		{
			if (url.Contains(SourceTemplate))
			{
				string source = "Unknown";
#if UNITY_ANDROID
				source = "Unknown+Android";
#endif
#if AMAZON_GAMECIRCLE
				source = "Amazon+Store";
#elif GOOGLE_PLAY_GAMES
				source = "Google+Play+Store";
#endif
				url = url.Replace(SourceTemplate, source);
			}
			if (url.Contains(CodeTemplate))
			{
				url = url.Replace(CodeTemplate, PersistentCode);
			}
			return url;
		}

		public static string PersistentCode
		{
			get
			{
				string code = PlayerPrefsX.GetString(CodeKey);
				if (String.IsNullOrEmpty(code))
				{
					code = GenerateCode();
					Debug.Log("Generated code "+code);
					PlayerPrefsX.SetString(CodeKey, code);
				}
				return code;
			}
		}

		private static string GenerateCode()
		{
			int key1 = 252;
			int key2 = 4;
			int key3 = 247;
			Debug.Log("now: "+(int)DateTime.Now.ToFileTimeUtc()+" tick: "+Environment.TickCount);
			UnityEngine.Random.seed = (int)DateTime.Now.ToFileTimeUtc() + Environment.TickCount;
			int number1 = UnityEngine.Random.Range(0,256);
			int number2 = UnityEngine.Random.Range(0,256);
			int number3 = UnityEngine.Random.Range(0,256);
			int number4 = UnityEngine.Random.Range(0,256);
			int obj1 = (number1 + number4)%256 ^ key1;
			int obj2 = (number3 + number4)%256 ^ key2;
			int obj3 = number2 * number3 % 256 ^ key3;
			string code = String.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}{6:x2}",
			                            number1,obj1,number2,obj2,number3,obj3,number4).ToUpper();
			return code;
		}
	}
}
