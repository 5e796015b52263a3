/*
 * Holds the state of one game: the turn takers in turn order, the active turn phase and round, the
 * cards in play with their play order, status effects, the journal and the random generator. The
 * constructor creates the turn takers through TurnTakerFactory in the order given and counts the
 * heroes into H. Play advances through EnterNextTurnPhase, which asks FindNextTurnPhase for the
 * following phase and hands it to SetActiveTurnPhase, which records it and may bump Round. Cards
 * entering and leaving play go through AssignPlayCardIndex and RemovePlayCardIndex, which keep
 * _cardsInPlay and each card's PlayIndex in step.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Handelabra.Sentinels.Engine.Model
{
	
	[Serializable()]
	public class Game
	{
		/// <summary>
		/// Copied into SavedModelVersion at construction; a deserialized game keeps the value it
		/// was saved with.
		/// </summary>
		public static int CurrentModelVersion = 2;
		
		public TurnPhase ActiveTurnPhase { get; private set; }
		/// <summary>
		/// The number of hero turn takers, counted once in the constructor.
		/// </summary>
		public int H { get; private set; }
		public bool IsAdvanced { get; private set; }

		public Journal Journal { get; private set; }
		
		/// <summary>
		/// Sorted by ascending PlayIndex, which gives the order the cards were put into play.
		/// </summary>
		public IEnumerable<Card> OrderedCardsInPlay {
			get {
				return _cardsInPlay.OrderBy(c => c.PlayIndex);
			}
		}
		public TurnPhase OverrideNextTurnPhase { get; set; }
        public string PeriodicalObjectID { get; set; }
		public int? RandomSeed { get; private set; }
		public int Round { get; private set; }
		public List<StatusEffect> StatusEffects { get; private set; }

		public int SavedModelVersion { get; private set; }

		public IEnumerable<TurnTaker> TurnTakers { 
			get {
				return _turnTakers;
			}
		}
		
		/// <summary>
		/// Null before the first phase is entered.
		/// </summary>
		public TurnTaker ActiveTurnTaker {
			get {
				return ActiveTurnPhase != null ? ActiveTurnPhase.TurnTaker : null;
			}
		}

	    public bool IsMultiplayer { get; set; }

	    /// <summary>
	    /// A challenge game tightens some rules, such as requiring at least one target when
	    /// choosing targets to gain HP. Off unless the host sets it.
	    /// </summary>
	    public bool IsChallenge { get; set; }
		
		// System.Random is not serializable; a loaded game seeds a new one (see OnDeserialized).
		[NonSerialized]
		private System.Random _rng;

	    /// <summary>
	    /// Reading through RNG covers both the unseeded case and a game loaded without a seed,
	    /// where _rng starts out null.
	    /// </summary>
	    public System.Random RNG
	    {
	        get
	        {
	            if (_rng == null)
	            {
	                _rng = new System.Random();
	            }
	            return _rng;
	        }
	    }

	    /// <summary>
	    /// Starts at 0, so the first GetNextDecisionIdentifier call returns 1.
	    /// </summary>
	    private int _decisionIdentifierIndex;

		private List<Card> _cardsInPlay = new List<Card>();

		/// <summary>
		/// Only ever increments here, so a card that leaves play and comes back gets a fresh,
		/// higher index. For example, A, B and C get 0, 1 and 2, and replaying B gives it 3, so it
		/// now sorts last.
		/// </summary>
		private int _playCardIndex;
	    private List<TurnTaker> _turnTakers = new List<TurnTaker>();
		
		/// <summary>
		/// The order of turnTakerIdentifiers becomes the turn order. promoIdentifiers is keyed by
		/// turn taker identifier, and a randomSeed makes the generator reproducible.
		/// </summary>
		public Game(IEnumerable<string> turnTakerIdentifiers, bool isAdvanced = false, IDictionary<string, string> promoIdentifiers = null, int? randomSeed = null, bool isMultiplayer = false) {
			
            SavedModelVersion = CurrentModelVersion;
			
			RandomSeed = randomSeed;
			if (randomSeed != null)
	        {
                 _rng = new Random(randomSeed.Value);
            }
			// Round stays 0 until SetActiveTurnPhase enters a Start phase of the first turn taker.
			H = 0;
			Round = 0;
			Journal = new Journal(this);
			
			IsAdvanced = isAdvanced;
			
			// Create Turn Takers
			// These will be created in the order they appear in the turn order.
			foreach(var identifier in turnTakerIdentifiers) {
                string promoIdentifier = null;
                if(promoIdentifiers != null && promoIdentifiers.ContainsKey(identifier))
                {
                    promoIdentifier = promoIdentifiers[identifier];
                }

			    TurnTaker taker = TurnTakerFactory.CreateInstance(this, identifier, promoIdentifier);
			    _turnTakers.Add(taker);
			    // With a villain, three heroes and an environment, H ends at 3.
			    if (taker.IsHero)
			    {
			        H++;
			    }
			}

			StatusEffects = new List<StatusEffect>();
		}
		

		public bool AreNemeses(Card cardA, Card cardB)
		{
            // A card is never its own nemesis; two different cards are nemeses when they share at
            // least one nemesis identifier, so ["x"] and ["y", "x"] match.
            var isNemesis = cardA != cardB && cardA.Definition.NemesisIdentifiers.Any(icon => cardB.Definition.NemesisIdentifiers.Contains(icon));

			return isNemesis;
		}
		
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// A seeded game stays reproducible after a load; without a seed RNG makes a
			// time-seeded generator on first use.
			if (RandomSeed != null)
			{
				_rng = new Random(RandomSeed.Value);
			}
		}

		public int GetNextDecisionIdentifier()
	    {
	        // Increments before returning, so the identifiers go 1, 2, 3 and so on within one
	        // game.
	        _decisionIdentifierIndex++;
	        return _decisionIdentifierIndex;
	    }
		
		public void AssignPlayCardIndex(Card card)
	    {
	        _cardsInPlay.Add(card);
	        card.PlayIndex = _playCardIndex++;
	    }
		
		public void EnterNextTurnPhase() {
			SetActiveTurnPhase(FindNextTurnPhase());
		}
		
		/// <summary>
		/// Does not change state. At the start it gives the first turn taker's first phase;
		/// otherwise it gives the next phase of the same turn taker, or, once that runs out, the
		/// first phase of the next turn taker.
		/// </summary>
		public TurnPhase FindNextTurnPhase() {
			TurnPhase turnPhase = null; 
			if(ActiveTurnPhase == null) {
				// game has just started
				turnPhase = TurnTakers.First().TurnPhases.First();
			} else {
				// try to get the next by traditional means (end of phases array)
				turnPhase = ActiveTurnPhase.TurnTaker.GetNextTurnPhase(ActiveTurnPhase);			
				
				if(turnPhase == null) {
					TurnTaker nextTaker = FindNextTurnTaker();
					turnPhase = nextTaker.TurnPhases.First();
				}
			}
			return turnPhase;
		}
		
		public TurnTaker FindNextTurnTaker() {
			TurnTaker turnTaker = null;
			if(ActiveTurnPhase == null) {
				// game has just started
				turnTaker = TurnTakers.First();
			} else {
				// try to get the next by traditional means
				int i = _turnTakers.IndexOf(ActiveTurnPhase.TurnTaker);
				i = i + 1;
				// Wraps around: with 4 turn takers, the last one (index 3) leads to 4 % 4 = 0, the
				// first.
				turnTaker = _turnTakers[i % _turnTakers.Count];
			}
			return turnTaker;
		}

		/// <summary>
		/// Collects the matching phases in turn-taker order, and within each turn taker in its
		/// phase order.
		/// </summary>
		public IEnumerable<TurnPhase> FindTurnPhases(Func<TurnPhase, bool> criteria) {
			var allTurnPhases = new List<TurnPhase>();
			foreach(TurnTaker turnTaker in TurnTakers) {
				allTurnPhases.AddRange(turnTaker.TurnPhases.Where(criteria));
			}
			return allTurnPhases;
		}
		
		public TurnTaker FindTurnTaker(string identifier) {
            // Matches on the deck definition's identifier and returns null when no turn taker
            // matches.
            return TurnTakers.Where(t => t.DeckDefinition.Identifier.Equals(identifier)).FirstOrDefault();
		}

        public bool HasTurnTaker(TurnTaker taker)
	    {
	        return _turnTakers.Contains(taker);
	    }
		
		/// <summary>
		/// Uses a turn taker in this game if one matches; otherwise it loads a deck definition for
		/// an identifier in the environment, hero or villain arrays; otherwise it returns null.
		/// </summary>
		public string NameForTurnTakerIdentifier(string identifier) {
			string turnTakerName = null;
			TurnTaker turnTaker = TurnTakers.FirstOrDefault(t => t.Identifier == identifier);
			if(turnTaker != null) {
				turnTakerName = turnTaker.Name;
			} else if(DeckDefinition.AvailableEnvironments.Contains(identifier) ||
			   DeckDefinition.AvailableHeroes.Contains(identifier) ||
			   DeckDefinition.AvailableVillains.Contains(identifier)) {
				DeckDefinition deckDefinition = DeckDefinitionCache.GetDeckDefinition(identifier);
				turnTakerName = deckDefinition.Name;
			}
			
			return turnTakerName;
		}

		public void RemovePlayCardIndex(Card card)
	    {
	        _cardsInPlay.Remove(card);
	        // A null PlayIndex marks a card that is out of play, while the list removal keeps
	        // OrderedCardsInPlay accurate.
	        card.PlayIndex = null;
	    }
		
		public void SetActiveTurnPhase(TurnPhase turnPhase) {
			ActiveTurnPhase = turnPhase;
			// A new round begins on entering the first turn taker's Start phase; if the game's
			// first phase is that phase, Round goes from 0 to 1.
			if(turnPhase.Phase == Phase.Start && turnPhase.TurnTaker.Equals(TurnTakers.First())) {
				Round++;
			}
		}

		/// <summary>
		/// Sets Round directly, with no phase change.
		/// </summary>
		public void SetRound(int round) {
			Round = round;
		}
		
		public string TitleForCardIdentifier(string identifier) {
			foreach(var turnTaker in TurnTakers) {
				// Searches turn takers in turn order and returns the first card whose identifier
				// matches.
				var card = turnTaker.GetAllCards(true).FirstOrDefault(c => c.Identifier == identifier);
				if(card != null) {
					return card.Title;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a new list on each call, concatenated in turn-taker order.
		/// </summary>
		public IEnumerable<Card> GetAllCards()
		{
		    List<Card> cards = new List<Card>();
			foreach (var turnTaker in TurnTakers) {
				cards.AddRange(turnTaker.GetAllCards(true));
			}
		    return cards;
		}
		
		public override string ToString ()
		{
			// Reports only the number of journal entries, not their contents.
			string journal = Journal != null ? Journal.Entries.Count().ToString() + " entries" : "null";
			
			return string.Format ("[Game: ActiveTurnPhase={0}, \nTurnTakers=\n\t{1}, \nStatusEffects=\n\t{2}, \nJournal={3}]", ActiveTurnPhase, TurnTakers.ToRecursiveString(",\n\t"), StatusEffects.ToRecursiveString(",\n\t"), journal);
		}

        /// <summary>
        /// Unlike ToString, this includes the private counters. Reading RNG here creates a
        /// generator on an unseeded game that has none yet.
        /// </summary>
        public string ToStateString()
        {
            return string.Format("[Game: ActiveTurnPhase={0}, H={1}, IsAdvanced={2}, RNG={3}, Round={4}, SavedModelVersion={5}, _playCardIndex={6}, _decisionIdentifierIndex={7} \nTurnTakers=\n\t{8}, \nStatusEffects=\n\t{9}, \nJournal=\n\t{10} ]", ActiveTurnPhase, H, IsAdvanced, RNG, Round, SavedModelVersion, _playCardIndex, _decisionIdentifierIndex, TurnTakers.ToRecursiveString(",\n\t"), StatusEffects.ToRecursiveString(",\n\t"), Journal.Entries.ToRecursiveString(",\n\t"));
        }
	}
}
