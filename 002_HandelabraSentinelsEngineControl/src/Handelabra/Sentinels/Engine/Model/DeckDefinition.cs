/*
 * Loads one deck's definition from a JSON deck list embedded in the assembly, and turns each card
 * entry into a CardDefinition. The constructor passes the identifier to Initialize, which builds
 * the resource name, reads the resource as text and hands it to LoadJSON. When the resource is
 * missing, Initialize only logs an error, so the name and card lists stay null and Kind keeps its
 * default. The static arrays list deck identifiers by kind; Game.NameForTurnTakerIdentifier checks
 * the environment, hero and villain arrays before loading a definition by identifier.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Boomlagoon.JSON;


namespace Handelabra.Sentinels.Engine.Model
{
	public class DeckDefinition
	{
		public static string[] AvailableEnvironments = new string[]
		{
			"InsulaPrimalis",
			"Megalopolis",
			"PikeIndustrialComplex",
			"RealmOfDiscord",
			"RookCity",
			"RuinsOfAtlantis",
			"SilverGulch1883",
			"TheBlock",
			"TheFinalWasteland",
			"TimeCataclysm",
			"TombOfAnubis",
			"WagnerMarsBase"
		};
		public static string[] AvailableHeroes = new string[]
		{
			"AbsoluteZero",
			"TheArgentAdept",
			"Bunker",
			"ChronoRanger",
			"Expatriette",
			"Fanatic",
			"Haka",
			"Legacy",
			"MrFixer",
			"NightMist",
			"OmnitronX",
			"Ra",
			"TheScholar",
			"Tachyon",
			"Tempest",
			"Unity",
			"TheVisionary",
			"TheWraith"
		};
		public static string[] AvailableVillains = new string[]
		{
			"AkashBhuta",
			"Ambuscade",
			"Apostate",
			"BaronBlade",
			"TheChairman",
			"CitizenDawn",
			"TheDreamer",
			"TheEnnead",
			"GloomWeaver",
			"GrandWarlordVoss",
			"IronLegacy",
			"LaCapitan",
			"TheMatriarch",
			"MissInformation",
			"Omnitron",
			"PlagueRat",
			"Spite",
		};
		/// <summary>
		/// Promo identifiers all end in "Character" and are kept apart from the deck arrays;
		/// NameForTurnTakerIdentifier does not consult this list.
		/// </summary>
		public static string[] AvailablePromos = new string[]
		{
            "AmericasGreatestLegacyCharacter",
			"CosmicOmnitronCharacter",
			"DarkVisionaryCharacter",
			"DarkWatchExpatrietteCharacter",
			"DarkWatchMrFixerCharacter",
			"DarkWatchNightMistCharacter",
            "TheEternalHakaCharacter",
            "GloomWeaverSkinWalkerCharacter",
			"GIBunkerCharacter",
			"RaHorusOfTwoHorizonsCharacter",
			"MadBomberBladeCharacter",
			"RedeemerFanaticCharacter",
			"RookCityWraithCharacter",
			"TheScholarOfTheInfiniteCharacter",
			"SpiteAgentOfGloomCharacter",
			"TheSuperScientificTachyonCharacter",
			"YoungLegacyCharacter"
		};
		
		/// <summary>
		/// LoadJSON fills this with Enum.Parse on the "kind" string, which is case-sensitive, so
		/// the JSON must spell a member name exactly, such as "Hero".
		/// </summary>
		public enum DeckKind
		{
			Environment,
			Hero,
			Villain,
			/// <summary>
			/// Names the ending cutout art; no deck list has this kind.
			/// </summary>
			Ending
		}

		public string Name { get; private set; }
		/// <summary>
		/// Falls back to Name when sortName is absent.
		/// </summary>
		public string SortName { get; private set; }
		public string Identifier { get; private set; }
		public string ExpansionIdentifier { get; private set; }
		/// <summary>
		/// When LoadJSON never runs, Kind keeps the enum's default value, Environment, so
		/// IsEnvironment reports true for a deck that failed to load.
		/// </summary>
		public DeckKind Kind { get; private set; }
		public bool IsEnvironment
		{
			get
			{
				return Kind == DeckKind.Environment;
			}
		}
		public bool IsHero
		{
			get
			{
				return Kind == DeckKind.Hero;
			}
		}
		public bool IsVillain
		{
			get
			{
				return Kind == DeckKind.Villain;
			}
		}
		
		/// <summary>
		/// The three backing lists are created only in LoadJSON, so they stay null when the
		/// resource is missing.
		/// </summary>
		public IEnumerable<CardDefinition> CardDefinitions {
			get {
				return _cardDefinitions;
			}
		}
		/// <summary>
		/// An empty list when initialCardIdentifiers is absent from a deck list that did load.
		/// </summary>
		public IEnumerable<string> InitialCardIdentifiers {
			get {
				return _initialCardIdentifiers;
			}
		}
		public IEnumerable<CardDefinition> PromoCardDefinitions {
			get {
				return _promoCardDefinitions;
			}
		}

		private List<CardDefinition> _cardDefinitions;
		private List<string> _initialCardIdentifiers;
		private List<CardDefinition> _promoCardDefinitions;

		public DeckDefinition (string identifier)
		{
			Initialize(identifier);
		}

		public override string ToString ()
		{
			return string.Format ("[DeckDefinition: Name={0}, CardDefinitions={1}]", Name, CardDefinitions.ToRecursiveString(", "));
		}

		/// <summary>
		/// The resource name is built from the identifier, so "Legacy" looks for
		/// "Handelabra.Sentinels.Engine.DeckLists.LegacyDeckList.txt" in the executing assembly.
		/// </summary>
		private void Initialize(string identifier) {
			Identifier = identifier;
			string name = string.Format("{0}DeckList", identifier);
			
			Assembly assembly = Assembly.GetExecutingAssembly();
			string resourceName = string.Format("Handelabra.Sentinels.Engine.DeckLists.{0}.txt", name);
			// GetManifestResourceStream returns null when no resource has that name, which leads
			// to the error branch below.
			Stream stream = assembly.GetManifestResourceStream(resourceName);
			
			if(stream != null) {
				string json = null;
				// Disposing the reader also closes the resource stream.
				using (StreamReader streamReader = new StreamReader(stream)) {
					json = streamReader.ReadToEnd();
				}
				
				if(json != null) {
					LoadJSON(json);
				} else {
					Log.Error("DeckDefinition could not load JSON from resource");
				}
			} else {
				Log.Error("DeckDefinition could not load resource named: " + resourceName + ". Did you set the Build Action to EmbeddedResource?");
			}
		}
		
		private void LoadJSON(string jsonText) {
			JSONObject json = JSONObject.Parse(jsonText);
			Name = json.GetString("name");
			SortName = Name;
            if (json.ContainsKey("sortName")) {
                SortName = json.GetString("sortName");
            }
			string kindString = json.GetString("kind");
			// Enum.Parse throws for a kind string that matches no DeckKind member.
			Kind = (DeckKind)Enum.Parse(typeof(DeckKind), kindString);
			if (json.ContainsKey("expansionIdentifier"))
			{
				ExpansionIdentifier = json.GetString ("expansionIdentifier");
			}
			
			// "cards" is read without a ContainsKey check, and each entry's object becomes one
			// CardDefinition, kept in file order.
			JSONArray cardDefinitionsArray = json.GetArray("cards");
			_cardDefinitions = new List<CardDefinition>();
			foreach(JSONValue cardDefinitionValue in cardDefinitionsArray) {
				var jsonObject = cardDefinitionValue.Obj;
				var cardDefinition = new CardDefinition(jsonObject);
				_cardDefinitions.Add(cardDefinition);
			}
			
			_initialCardIdentifiers = new List<string>();
			if(json.ContainsKey("initialCardIdentifiers")) {
				JSONArray initialCardIdentifersArray = json.GetArray("initialCardIdentifiers");
				foreach(JSONValue identifierValue in initialCardIdentifersArray) {
					_initialCardIdentifiers.Add(identifierValue.Str);
				}
			}
			
			_promoCardDefinitions = new List<CardDefinition>();
			// promoCards entries are parsed exactly like cards but go into their own list.
			if(json.ContainsKey("promoCards")) {
				JSONArray promoCardDefinitionsArray = json.GetArray("promoCards");
				foreach(JSONValue cardDefinitionValue in promoCardDefinitionsArray) {
					var jsonObject = cardDefinitionValue.Obj;
					var cardDefinition = new CardDefinition(jsonObject);
					_promoCardDefinitions.Add(cardDefinition);
				}
			}
		}
	}
}
