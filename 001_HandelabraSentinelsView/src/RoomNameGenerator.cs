/*
 * Produces random room names, each a comic title plus an issue number. The titles are loaded once
 * into static state, either from JSON text or from the flavor references of all hero, villain and
 * environment decks. GetRandomName loads them on its first call. It then draws an issue weighted
 * by each title's issue count and rejects titles whose expansions are not available. Both loaders
 * reset the title list and the issue total together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public static class RoomNameGenerator
	{
		/// <summary>
		/// Read only when the titles first load, so changing it after the first GetRandomName call
		/// has no effect.
		/// </summary>
		public static string JSONText = null;
		
		private static List<ComicTitle> _comicTitles;
		/// <summary>
		/// Sum of NumIssues over _comicTitles, and the upper bound of the random draw.
		/// </summary>
		private static int _totalIssueNumbers;
		
		public static string GetRandomName()
		{
			if (_comicTitles == null)
			{
				if (JSONText == null)
				{
					InitializeComicTitlesFromDeckDefinitions();
				}
				else
				{
					InitializeComicTitlesFromJSON(JSONText);
				}
			}

			string room = null;
			
			// Draws a number in 1.._totalIssueNumbers, since the int upper bound is exclusive,
			// then subtracts issue counts title by title. Example: with titles of 3 and 5 issues,
			// the second starting at 10, a draw of 6 exceeds 3 and leaves 3. That lands in the
			// second title as issue 3 + 10 - 1 = 12. A rejected title leaves room null and causes
			// another draw.
			while (room == null && _totalIssueNumbers > 0)
			{
				int roomIssueCounter = UnityEngine.Random.Range(1, _totalIssueNumbers + 1);
			
				foreach (ComicTitle comicTitle in _comicTitles)
				{
					if (roomIssueCounter <= comicTitle.NumIssues)
					{
						// A title is allowed when it lists no expansions, or when any listed one
						// is both purchased and downloaded.
						if (comicTitle.ExpansionIdentifiers.Count() == 0 || comicTitle.ExpansionIdentifiers.Any(e => DLCHelper.IsExpansionPurchased(e) && DLCHelper.IsExpansionDownloaded(e, null)))
						{
							int issueNumber = roomIssueCounter + comicTitle.MinIssueNumber - 1;
							room = comicTitle.Name + " #" + issueNumber;
						}
						else
						{
							Debug.LogWarning("Not allowed to use " + comicTitle.Name);
						}
						break;
					}
			
					roomIssueCounter -= comicTitle.NumIssues;
				}
			}
		
			if (room == null)
			{
				// Reached only when the issue total is zero or less, for example when no titles
				// loaded.
				room = "Handelabra Comics #" + UnityEngine.Random.Range(1, _totalIssueNumbers + 1);
			}
			
			return room;
		}
		
		private static void InitializeComicTitlesFromJSON(string jsonText)
		{
			// Each JSON entry gives name, min, max and an optional comma-separated expansions
			// string. On a parse error the exception is logged, and titles read before it are kept
			// with their issues counted.
			_comicTitles = new List<ComicTitle>();
			_totalIssueNumbers = 0;
			
			try
			{
				var titles = JSONArray.Parse(jsonText);
				
				foreach (var titleValue in titles)
				{
					JSONObject title = titleValue.Obj;
					
					string name = title.GetString("name");
					int minIssueNumber = (int) title.GetNumber("min");
					int maxIssueNumber = (int) title.GetNumber("max");
					string expansions = title.GetString("expansions");
					IEnumerable<string> expansionIdentifiers;
					if (String.IsNullOrEmpty(expansions))
					{
						expansionIdentifiers = new List<string>();
					}
					else
					{
						expansionIdentifiers = expansions.Split(',');
					}
					
					ComicTitle e = new ComicTitle(name, maxIssueNumber, minIssueNumber, expansionIdentifiers);
					_comicTitles.Add(e);
					_totalIssueNumbers += e.NumIssues;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		
		private static void InitializeComicTitlesFromDeckDefinitions()
		{
			// Code to generate the starting data from the game definitions.
			var allIdentifiers = DeckDefinition.AvailableHeroes.Concat(DeckDefinition.AvailableVillains).Concat(DeckDefinition.AvailableEnvironments);
			Dictionary<string, int> issueNumbers = new Dictionary<string, int>();
			Dictionary<string, HashSet<string>> expansions = new Dictionary<string, HashSet<string>>();
			
			foreach (var identifier in allIdentifiers)
			{
				DeckDefinition deckDefinition = DeckDefinitionCache.GetDeckDefinition(identifier);
				foreach (CardDefinition cardDefinition in deckDefinition.CardDefinitions)
				{
					string flavorReference = cardDefinition.FlavorReference;
					
					// Run on all card definitions that have a non-empty flavor RefText.
					if (!string.IsNullOrEmpty(flavorReference))
					{
						int start = 0;
						if (flavorReference.IndexOf(", ") != -1)
						{
							start = flavorReference.IndexOf(", ") + 2; // To skip the prefix.
						}
						int length = flavorReference.Length - start;
						int octo = flavorReference.IndexOf("#");
						// Example: "Prefix, Title #12" gives start 8 and '#' at 14, so length 14 -
						// 8 - 1 = 5 yields "Title", dropping the space before '#', and issue 12.
						// References with no '#' after the prefix are skipped.
						if (octo >= start) // Check to make sure contents match our expectations.
						{
							length = octo - start - 1;
							string comicBookMasterTitle = flavorReference.Substring(start, length);
							int issueNumber = int.Parse(flavorReference.Substring(octo + 1));

							if (issueNumbers.ContainsKey(comicBookMasterTitle))
							{
								// Only the highest issue seen per title is kept. The titles built
								// below start at issue 1, so each range runs from 1 to that
								// maximum.
								issueNumber = Math.Max(issueNumber, issueNumbers[comicBookMasterTitle]);
							}
							issueNumbers[comicBookMasterTitle] = issueNumber;
							
							if (!expansions.ContainsKey(comicBookMasterTitle))
							{
								expansions[comicBookMasterTitle] = new HashSet<string>();
							}
							
							if (deckDefinition.ExpansionIdentifier != null)
							{
								expansions[comicBookMasterTitle].Add(deckDefinition.ExpansionIdentifier);
							}
							else
							{
								expansions[comicBookMasterTitle].Add("base");
							}
						}
					}
				}
			}
			
			_comicTitles = new List<ComicTitle>();
			_totalIssueNumbers = 0;
			
			var keys = from k in issueNumbers.Keys orderby k ascending select k;
			foreach (var k in keys)
			{
				IEnumerable<string> e;
				var e2 = expansions[k];
				var i = issueNumbers[k];
				// A title referenced by any deck without an expansion gets no restriction.
				// Otherwise it needs one of the expansions whose decks reference it.
				if (!e2.Contains("base"))
				{
					e = e2;
				}
				else
				{
					e = new List<string>();
				}
				
				ComicTitle comicTitle = new ComicTitle(k, i, 1, e);
				_comicTitles.Add(comicTitle);
				_totalIssueNumbers += i;
			}
		}
	}
}
