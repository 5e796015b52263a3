/*
 * Builds the description of one card from a parsed JSON object. The constructor reads each known
 * key once and fills properties that only the class can set, plus private lists that callers see
 * as IEnumerable; ActivatableAbilities is the exception and is handed out as the List itself.
 * Optional keys are checked with ContainsKey first, so an absent key leaves null, false, an empty
 * list or the stated default. GetString and LoadStrings are the shared readers behind most fields,
 * and LoadStrings accepts either a JSON array or a single string. The front face and the flipped
 * face are read into separate fields, and the flipped keywords fall back to the front keywords
 * when none are given.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System.Linq;
using System.Text.RegularExpressions;

namespace Handelabra.Sentinels.Engine.Model
{
	public class CardDefinition
	{
		/// <summary>
		/// Keywords for cards
		/// </summary>
		public const string KEYWORD_BURST = "burst";
		public const string KEYWORD_CITIZEN = "citizen";
		public const string KEYWORD_COMPONENT = "component";
		public const string KEYWORD_DEVICE = "device";
		public const string KEYWORD_DRONE = "drone";		
		public const string KEYWORD_EQUIPMENT = "equipment";
		public const string KEYWORD_LIMITED = "limited";
		public const string KEYWORD_MINION = "minion";
		public const string KEYWORD_MODE = "mode";
		public const string KEYWORD_MODULE = "module";
		public const string KEYWORD_ONE_SHOT = "one-shot";
		public const string KEYWORD_ONGOING = "ongoing";
		public const string KEYWORD_RELIC = "relic";
		public const string KEYWORD_CULTIST = "cultist";
		public const string KEYWORD_SPELL = "spell";
		public const string KEYWORD_THORATHIAN = "thorathian";
		public const string KEYWORD_FLAGSHIP = "flagship";
		public const string KEYWORD_DREADNAUGHT = "dreadnaught";
		public const string KEYWORD_COVER = "cover";
		public const string KEYWORD_GUNMAN = "gunman";
		/// <summary>
		/// Keywords made of two words keep the space between them, as "time portal" and "primeval
		/// limb" do, and all of them are lowercase.
		/// </summary>
		public const string KEYWORD_TIME_PORTAL = "time portal";
		public const string KEYWORD_TRAP = "trap";
		public const string KEYWORD_MECHANICAL_GOLEM = "mechanical golem";
		public const string KEYWORD_DRUG = "drug";
		public const string KEYWORD_VICTIM = "victim";
		public const string KEYWORD_VAT = "vat";
		public const string KEYWORD_RAT = "rat";
		public const string KEYWORD_STYLE = "style";
		public const string KEYWORD_TOOL = "tool";
		public const string KEYWORD_AMMO = "ammo";
		public const string KEYWORD_GUN = "gun";
		public const string KEYWORD_FOWL = "fowl";
		public const string KEYWORD_COHORT = "cohort";
		public const string KEYWORD_PRIMEVAL_LIMB = "primeval limb";
		public const string KEYWORD_DOMAIN = "domain";
        public const string KEYWORD_UNDERBOSS = "underboss";
        public const string KEYWORD_THUG = "thug";
        public const string KEYWORD_TREASURE = "treasure";
        public const string KEYWORD_TRIAL = "trial";
        public const string KEYWORD_DEMON = "demon";
        public const string KEYWORD_INSTRUMENT = "instrument";
        public const string KEYWORD_MELODY = "melody";
        public const string KEYWORD_HARMONY = "harmony";
        public const string KEYWORD_RHYTHM = "rhythm";
        public const string KEYWORD_VOODOO_PIN = "voodoo pin";
        public const string KEYWORD_ZOMBIE = "zombie";
        public const string KEYWORD_DISTORTION = "distortion";
        public const string KEYWORD_PROJECTION = "projection";
        public const string KEYWORD_ELEMENTAL = "elemental";
        public const string KEYWORD_DIVERSION = "diversion";
        public const string KEYWORD_CLUE = "clue";
        public const string KEYWORD_ANOMALY = "anomaly";
        public const string KEYWORD_AGENT = "agent";
        public const string KEYWORD_INMATE = "inmate";
        public const string KEYWORD_PLATING = "plating";
        public const string KEYWORD_CREW = "crew";
        public const string KEYWORD_BOUNTY = "bounty";

		/// <summary>
		/// BackgroundColor, HitPointsColor and HitPointsText are read through GetString from
		/// backgroundColor, hitpointsColor and hitpointsText, so each one stays null when its key
		/// is absent.
		/// </summary>
		public string BackgroundColor { get; private set; } 
		
        /// <summary>
        /// Read from "count" with no ContainsKey check, and the cast truncates the JSON number, so
        /// 2.0 becomes 2.
        /// </summary>
        public int Count { get; private set; }
		public string HitPointsColor { get; private set; }
		public string HitPointsText { get; private set; }
		public bool FlavorSprite { get; private set; }
		/// <summary>
		/// Null unless flippedHitpoints is present, which keeps "no flipped HP" apart from a
		/// flipped HP of 0.
		/// </summary>
		public int? FlippedHitPoints { get; private set; }
		/// <summary>
		/// Defaults to true when flippedShowHitpoints is absent.
		/// </summary>
		public bool FlippedShowHitPoints { get; private set; }
		public string FlippedAdvanced { get; private set; }
		public string FlavorReference { get; private set; }

		public string FlavorText { get; private set; }

		/// <summary>
		/// Identifier and Title are read without a ContainsKey check, unlike the optional fields
		/// further down.
		/// </summary>
		public string Identifier { get; private set; }
		/// <summary>
		/// Nullable, so a card with no hitpoints key is told apart from a card with 0 HP.
		/// </summary>
		public int? HitPoints { get; private set; }
		public bool IsCharacter { get; private set; }
		/// <summary>
		/// IsRealCard defaults to true when isReal is absent, while IsCharacter stays false when
		/// character is absent.
		/// </summary>
		public bool IsRealCard { get; private set; }
		public string PromoIdentifier { get; private set; }
		public string PromoTitle { get; private set;  }
		public string Title { get; private set; }
		public string Advanced { get; private set; }

		/// <summary>
		/// Each backing list is created at its declaration, so a missing key leaves it empty rather
		/// than null; LoadStrings only ever appends to it.
		/// </summary>
		private List<string> _advancedIcons = new List<string>();
		private List<string> _body = new List<string>();

		private List<FlavorQuote> _flavorQuotes = new List<FlavorQuote>();
		private List<string> _flippedAdvancedIcons = new List<string>();
		private List<string> _flippedBody = new List<string>();

		private List<string> _flippedGameplay = new List<string>();
		private List<string> _flippedIcons = new List<string>();
		private List<string> _flippedKeywords = new List<string>();
		private List<string> _gameplay = new List<string>();
		private List<string> _icons = new List<string>();
		private List<string> _incapacitatedAbilities = new List<string>();
		private List<ActivatableAbilityDefinition> _activatableAbilities = new List<ActivatableAbilityDefinition>();
		private List<string> _keywords = new List<string>();

        private List<string> _nemesisIdentifiers = new List<string>();

		private List<string> _powers = new List<string>();
		private List<string> _setup = new List<string>();

        /// <summary>
        /// Each entry from magicNumbers is cast to int, which truncates, so 3.9 is stored as 3.
        /// </summary>
        private List<int> _magicNumbers = new List<int>();

        public IEnumerable<string> AdvancedIcons { get { return _advancedIcons; }}
		public IEnumerable<string> Body { get { return _body; }}
		public IEnumerable<FlavorQuote> FlavorQuotes { get { return _flavorQuotes; } }
		public IEnumerable<string> FlippedAdvancedIcons { get { return _flippedAdvancedIcons; } }
		public IEnumerable<string> FlippedBody { get { return _flippedBody; } }
		public IEnumerable<string> FlippedGameplay { get { return _flippedGameplay; } }
		public IEnumerable<string> FlippedIcons { get { return _flippedIcons; } }

		public IEnumerable<string> FlippedKeywords { get { return _flippedKeywords; } }
		public IEnumerable<string> Gameplay { get { return _gameplay; } }
		public IEnumerable<string> Icons { get { return _icons; } }
		public IEnumerable<string> IncapacitatedAbilities { get { return _incapacitatedAbilities; } }

		/// <summary>
		/// Returns the live list, so callers can add or remove abilities, whereas the other
		/// collections are typed as IEnumerable.
		/// </summary>
		public List<ActivatableAbilityDefinition> ActivatableAbilities { get { return _activatableAbilities; } }
		public IEnumerable<string> Keywords { get { return _keywords; } }

		public IEnumerable<string> NemesisIdentifiers { get { return _nemesisIdentifiers; } }
		public IEnumerable<string> Powers { get { return _powers; } }

		public IEnumerable<string> Setup { get { return _setup; } }

        public IEnumerable<int> MagicNumbers { get { return _magicNumbers; } }

        public bool HasIncapacitatedAbilities {
			get {
				return IncapacitatedAbilities != null && IncapacitatedAbilities.Count() > 0;
			}
		}

		/// <summary>
		/// True when nemesisIdentifiers gave at least one entry; Game.AreNemeses compares these
		/// same identifiers between two cards.
		/// </summary>
		public bool HasNemesisIcons {
			get {
                return NemesisIdentifiers.Count() > 0;
			}
		}

		public bool HasPowers {
			get {
				return Powers != null && Powers.Count() > 0;
			}
		}

        /// <summary>
        /// Returns null either when openingLines was absent, because OpeningLines then stays null,
        /// or when it has no "default" entry.
        /// </summary>
        public string DefaultOpeningLine
        {
            get
            {
                if(OpeningLines !=null && OpeningLines.ContainsKey("default"))
                {
                    return OpeningLines["default"];
                }
                return null;
            }
        }
        /// <summary>
        /// Stays null, not empty, when openingLines is missing, so readers need to check for null
        /// as DefaultOpeningLine does.
        /// </summary>
        public Dictionary<string, string> OpeningLines { get; private set; }
        /// <summary>
        /// Complexity and Difficulty are null when absent, and the cast drops any fraction, so 2.5
        /// becomes 2.
        /// </summary>
        public int? Complexity { get; private set; }
        public int? Difficulty { get; private set; }

		public CardDefinition(JSONObject jsonObject) {
			Identifier = jsonObject.GetString("identifier");
			// Regex.Unescape turns backslash escapes in the stored title into real characters, for
			// example a backslash followed by n becomes a newline.
			Title = Regex.Unescape(jsonObject.GetString("title"));
			Count = (int)jsonObject.GetNumber("count");
			// Keywords must be loaded before the flippedKeywords fallback further down, because
			// that fallback copies _keywords.
			LoadStrings(jsonObject, "keywords", _keywords);
            LoadStrings(jsonObject, "nemesisIdentifiers", _nemesisIdentifiers);
			LoadStrings(jsonObject, "powers", _powers);
			LoadStrings(jsonObject, "incapacitatedAbilities", _incapacitatedAbilities);
			LoadStrings(jsonObject, "icons", _icons);
			LoadStrings(jsonObject, "advancedIcons", _advancedIcons);
			LoadStrings(jsonObject, "body", _body);
			if(jsonObject.ContainsKey("character")) {
				IsCharacter = jsonObject.GetBoolean("character");
			}
			if(jsonObject.ContainsKey("isReal")) {
				IsRealCard = jsonObject.GetBoolean("isReal");
			} else {
				IsRealCard = true;
			}
			if(jsonObject.ContainsKey("hitpoints")) {
		        HitPoints = (int)jsonObject.GetNumber("hitpoints");
			}
            // Null when flavorText is absent.
            FlavorText = GetString(jsonObject, "flavorText");

            // Entries in flavorQuotes that are not JSON objects give a null Obj and are skipped.
            // Each kept quote takes its identifier and text through GetString, so either one can
            // be null.
            if (jsonObject.ContainsKey("flavorQuotes"))
            {
                JSONArray array = jsonObject.GetArray("flavorQuotes");
                if (array != null)
                {
                    foreach (JSONValue value in array)
                    {
                        JSONObject quoteObject = value.Obj;
                        if (quoteObject != null)
                        {
                            FlavorQuote quote = new FlavorQuote();
                            quote.CardIdentifier = GetString(quoteObject, "identifier");
                            quote.Text = GetString(quoteObject, "text");
                            _flavorQuotes.Add(quote);
                        }
                    }
                }
            }
            if(jsonObject.ContainsKey("flavorSprite")) {
				FlavorSprite = jsonObject.GetBoolean("flavorSprite");
			}
			FlavorReference = GetString(jsonObject, "flavorReference");
			
			// setup and gameplay may each be an array or a single string; see LoadStrings.
			LoadStrings(jsonObject, "setup", _setup);
			LoadStrings(jsonObject, "gameplay", _gameplay);
			Advanced = GetString(jsonObject, "advanced");
			
			if(jsonObject.ContainsKey("flippedHitpoints")) {
		        FlippedHitPoints = (int)jsonObject.GetNumber("flippedHitpoints");
			}
			// The flipped face has its own HP fields, separate from HitPoints and the front-face
			// values.
			if(jsonObject.ContainsKey("flippedShowHitpoints")) {
				FlippedShowHitPoints = jsonObject.GetBoolean("flippedShowHitpoints");
			} else {
				FlippedShowHitPoints = true;
			}
			LoadStrings(jsonObject, "flippedBody", _flippedBody);
			LoadStrings(jsonObject, "flippedGameplay", _flippedGameplay);
			FlippedAdvanced = GetString(jsonObject, "flippedAdvanced");
			LoadStrings(jsonObject, "flippedIcons", _flippedIcons);
			LoadStrings(jsonObject, "flippedAdvancedIcons", _flippedAdvancedIcons);
			// When flippedKeywords is absent, the flipped face copies the front keywords as loaded
			// above, so ["ongoing", "limited"] on the front gives the same two on the flipped
			// face. When the key is present but its array is empty, the flipped keywords end up
			// empty.
			if(jsonObject.ContainsKey("flippedKeywords")) {
				LoadStrings(jsonObject, "flippedKeywords", _flippedKeywords);
			} else {
				_flippedKeywords.AddRange(_keywords);
			}
			PromoIdentifier = GetString(jsonObject, "promoIdentifier");
			PromoTitle = GetString(jsonObject, "promoTitle");


			HitPointsText = GetString(jsonObject, "hitpointsText");
			BackgroundColor = GetString (jsonObject, "backgroundColor");
			HitPointsColor = GetString(jsonObject, "hitpointsColor");

		    if (jsonObject.ContainsKey("complexity"))
		    {
		        Complexity = (int?) jsonObject.GetNumber("complexity");
		    }
		    if (jsonObject.ContainsKey("difficulty"))
		    {
                Difficulty = (int?)jsonObject.GetNumber("difficulty");
            }

            // Each value in openingLines is read by its own key, giving a map such as "default"
            // mapped to its line.
            if (jsonObject.ContainsKey("openingLines"))
            {
                OpeningLines = new Dictionary<string, string>();
                JSONObject linesObject = jsonObject.GetObject("openingLines");
                foreach (KeyValuePair<string, JSONValue> kvPair in linesObject)
                {
                    OpeningLines.Add(kvPair.Key, linesObject.GetString(kvPair.Key));
                }
            }
			
			// Read the same way as flavorQuotes: entries that are not objects are skipped, and
			// name and text default to null.
			if (jsonObject.ContainsKey("activatableAbilities"))
			{
				JSONArray array = jsonObject.GetArray("activatableAbilities");
				if (array != null)
				{
					foreach (JSONValue value in array)
					{
						JSONObject abilityObject = value.Obj;
						if (abilityObject != null)
						{
							ActivatableAbilityDefinition ability = new ActivatableAbilityDefinition();
							ability.Name = GetString(abilityObject, "name");
							ability.Text = GetString(abilityObject, "text");
							_activatableAbilities.Add(ability);
						}
					}
				}
			}
            if(jsonObject.ContainsKey("magicNumbers"))
            {
                JSONArray array = jsonObject.GetArray("magicNumbers");
                if (array != null)
                {
                    foreach (JSONValue value in array)
                    {
                        _magicNumbers.Add((int)value.Number);
                    }
                }
            }
        }
		
		/// <summary>
		/// Shows only Identifier, Title and Count.
		/// </summary>
		public override string ToString() {
			return string.Format("[CardDefinition: Identifier={0}, Title={1}, Count={2}]", Identifier, Title, Count);
		}

		/// <summary>
		/// Returns null for an absent key instead of calling GetString on it, which lets optional
		/// fields stay null.
		/// </summary>
		private string GetString(JSONObject jsonObject, string key) {
			if(jsonObject.ContainsKey(key)) {
				return jsonObject.GetString(key);
			}
			return null;
		}

		/// <summary>
		/// Appends to the list it is given and never clears it. An absent key leaves the list
		/// untouched. If the value is not an array, GetArray gives null and a single string is
		/// tried instead, so "keywords": "ongoing" yields ["ongoing"].
		/// </summary>
		private void LoadStrings(JSONObject jsonObject, string key, List<string> list) {
			if(jsonObject.ContainsKey(key)) {
				var array = jsonObject.GetArray(key);
				if (array != null)
				{
					foreach (var r in array) {
						list.Add(r.Str);
					}	
				} else {
					var s = jsonObject.GetString(key);
					if (s != null) {
						list.Add(s);
					}
				}
			}
		}

		/// <summary>
		/// A value type, so each copy taken from ActivatableAbilities is separate; Name and Text
		/// come from "name" and "text".
		/// </summary>
		public struct ActivatableAbilityDefinition
		{
			public string Name;
			public string Text;
		}

        /// <summary>
        /// CardIdentifier comes from the quote object's own "identifier" key, not from the card it
        /// sits on.
        /// </summary>
        public struct FlavorQuote
        {
            public string CardIdentifier;
            public string Text;
        }
	}
}
