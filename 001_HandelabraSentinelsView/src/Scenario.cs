/*
 * A Parse-backed game setup with villain, hero and environment deck identifiers, variants, an
 * advanced flag and an optional random seed. It checks whether every deck is owned and downloaded,
 * and packs the setup into a Photon hashtable.
 */
using Parse;
using System.Collections.Generic;
using System.Linq;
using Unibill.Impl;

namespace Handelabra.Sentinels.View
{
	[ParseClassName("Scenario")]
	public class Scenario : BaseParseObject
	{
		public const string VillainsKey = "villains";
		public const string HeroesKey = "heroes";
		public const string EnvironmentsKey = "environments";
		public const string VariantsKey = "variants";
		public const string AdvancedKey = "advanced";
		public const string RandomSeedKey = "randomSeed";

        #region Public Constructors

        public Scenario()
            : base()
        {
        }

        #endregion

		public IEnumerable<string> Villains {
			get {
				return GetStringList(VillainsKey);
			}
		}

		public IEnumerable<string> Heroes {
			get {
				return GetStringList(HeroesKey);
			}
		}

		public IEnumerable<string> Environments {
			get {
				return GetStringList(EnvironmentsKey);
			}
		}

		public Dictionary<string, string> Variants {
			get {
				// A new dictionary on every access, with each stored value turned into a string;
				// it is empty when the key is missing.
				Dictionary<string, string> results = new Dictionary<string, string>();
				Dictionary<string, object> objects = null;
				if (TryGetValue(VariantsKey, out objects))
				{
					foreach (KeyValuePair<string, object> kvp in objects) {
						results[kvp.Key] = kvp.Value.ToString();
					}
				}

				return results;
			}
		}

		public bool Advanced {
			get {
				return GetValue<bool>(AdvancedKey);
			}
		}

		/// <summary>
		/// Null when no seed is stored, and in that case GetMultiplayerRoomProperties leaves out
		/// "s".
		/// </summary>
		public int? RandomSeed {
			get {
				return GetValue<int?>(RandomSeedKey);
			}
		}

		public IEnumerable<string> TurnTakerIdentifiers {
			get {
				// Villains come first, then heroes, then environments.
				return Villains.Concat(Heroes).Concat(Environments);
			}
		}

		public bool HasRequiredDLC()
		{
			// Starts as true, so a scenario with no decks passes. The loop stops at the first deck
			// that is not both purchased and downloaded.
			bool result = true;
			foreach (string identifier in this.TurnTakerIdentifiers)
			{
				if (!DLCHelper.IsDeckPurchased(identifier) || !DLCHelper.IsDeckDownloaded(identifier))
				{
					result = false;
					break;
				}
			}

			return result;
		}

		public ExitGames.Client.Photon.Hashtable GetMultiplayerRoomProperties()
		{
			ExitGames.Client.Photon.Hashtable result = new ExitGames.Client.Photon.Hashtable();

			// Only the first villain and the first environment are listed. Heroes appear only in
			// the "C0" expansion list.
			result["C3"] = Villains.FirstOrDefault();
			result["C4"] = Environments.FirstOrDefault();
			result["C5"] = Variants.toJson();
			result["a"]	= Advanced;

			if (this.RandomSeed.HasValue) {
				result["s"] = this.RandomSeed;
			}

			if (DLCHelper.ProductDataModel != null) {
				IEnumerable<Expansion> expansions = DLCHelper.ProductDataModel.FindExpansionsWithDeckIdentifiers(this.TurnTakerIdentifiers);
				// Added only when product data is loaded; the identifiers of the expansions found
				// for every deck are joined with commas.
				result["C0"] = expansions.Select(e => e.Identifier).ToRecursiveString(",");
			}

			return result;
		}

	}
}
