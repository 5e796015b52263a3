namespace Handelabra.Sentinels.Engine.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// One deck in play: a villain, a hero or the environment. Its cards are built from its deck
    /// definition, count times each; the cards the definition names as initial start in its play
    /// area, other character cards start out of the game and the rest are shuffled into its deck.
    /// </summary>
    [Serializable]
    public class TurnTaker
    {
        #region Fields

        protected List<Location> _locations = new List<Location>();
        protected List<TurnPhase> _turnPhases = new List<TurnPhase>();
        private List<Card> _cards = new List<Card>();
        private string _deckIdentifier;

        // DeckDefinition is not serializable; it is looked up again from the cache after a load.
        [NonSerialized]
        private DeckDefinition _deckDefinition;

        #endregion Fields

        #region Constructors

        public TurnTaker(Game game, DeckDefinition deckDefinition, string promoIdentifier)
        {
            Game = game;
            _deckDefinition = deckDefinition;
            _deckIdentifier = deckDefinition.Identifier;
            PromoIdentifier = promoIdentifier;

            Deck = new Location(this, LocationName.Deck);
            PlayArea = new Location(this, LocationName.PlayArea);
            Trash = new Location(this, LocationName.Trash);
            Revealed = new Location(this, LocationName.Revealed);
            OutOfGame = new Location(this, LocationName.OutOfGame);
            _locations.Add(Deck);
            _locations.Add(PlayArea);
            _locations.Add(Trash);
            _locations.Add(Revealed);
            _locations.Add(OutOfGame);

            // Without a game (a turn taker made only to own a promo card) no cards are built.
            if (game != null)
            {
                CreateCards();
                _turnPhases.AddRange(TurnPhaseFactory.CreateInstances(game, this));
            }
        }

        #endregion Constructors

        #region Properties

        public Game Game { get; private set; }

        public string PromoIdentifier { get; private set; }

        public DeckDefinition DeckDefinition
        {
            get
            {
                if (_deckDefinition == null)
                {
                    _deckDefinition = DeckDefinitionCache.GetDeckDefinition(_deckIdentifier);
                }
                return _deckDefinition;
            }
        }

        public string Identifier
        {
            get { return _deckIdentifier; }
        }

        public string Name
        {
            get { return DeckDefinition.Name; }
        }

        public Location Deck { get; private set; }
        public Location PlayArea { get; private set; }
        public Location Trash { get; private set; }
        public Location Revealed { get; private set; }
        public Location OutOfGame { get; private set; }

        public IEnumerable<TurnPhase> TurnPhases
        {
            get { return _turnPhases; }
        }

        /// <summary>
        /// The first real character card of this deck; null for the environment.
        /// </summary>
        public Card CharacterCard
        {
            get { return _cards.FirstOrDefault(c => c.IsCharacter && c.IsRealCard); }
        }

        public bool IsHero
        {
            get { return DeckDefinition.IsHero; }
        }

        public bool IsVillain
        {
            get { return DeckDefinition.IsVillain; }
        }

        public bool IsEnvironment
        {
            get { return DeckDefinition.IsEnvironment; }
        }

        public bool IsActiveTurnTaker
        {
            get { return Game != null && this == Game.ActiveTurnTaker; }
        }

        #endregion Properties

        #region Methods

        private void CreateCards()
        {
            List<string> initialIdentifiers = DeckDefinition.InitialCardIdentifiers.ToList();
            CardDefinition promoDefinition = null;
            if (PromoIdentifier != null)
            {
                promoDefinition = DeckDefinition.PromoCardDefinitions.FirstOrDefault(d => d.PromoIdentifier == PromoIdentifier);
            }

            foreach (CardDefinition listed in DeckDefinition.CardDefinitions)
            {
                CardDefinition definition = listed;
                // A promo variant stands in place of the deck's first character card.
                if (promoDefinition != null && listed.IsCharacter)
                {
                    definition = promoDefinition;
                    promoDefinition = null;
                }
                for (int i = 0; i < definition.Count; i++)
                {
                    Card card = new Card(definition, this, i);
                    _cards.Add(card);
                    if (initialIdentifiers.Contains(listed.Identifier))
                    {
                        MoveCard(card, PlayArea);
                    }
                    else if (definition.IsCharacter)
                    {
                        MoveCard(card, OutOfGame);
                    }
                    else
                    {
                        MoveCard(card, Deck);
                    }
                }
            }
            Deck.ShuffleCards();
        }

        /// <summary>
        /// Card definitions are not serialized: after a load each card gets its definition back
        /// from the deck definition by identifier, a promo card from the promo definitions.
        /// </summary>
        [OnDeserialized]
        private void RestoreCardDefinitions(StreamingContext context)
        {
            foreach (Card card in _cards)
            {
                CardDefinition definition = DeckDefinition.CardDefinitions.FirstOrDefault(d => d.Identifier == card.Identifier);
                if (definition == null)
                {
                    definition = DeckDefinition.PromoCardDefinitions.FirstOrDefault(d => d.Identifier == card.Identifier);
                }
                card.SetDefinition(definition);
            }
        }

        public HeroTurnTaker ToHero()
        {
            return this as HeroTurnTaker;
        }

        public IEnumerable<Card> GetAllCards(bool realCardsOnly = true)
        {
            return _cards.Where(c => !realCardsOnly || c.IsRealCard);
        }

        public IEnumerable<Card> GetCardsWhere(Func<Card, bool> criteria)
        {
            return GetAllCards().Where(criteria);
        }

        public bool HasCardsWhere(Func<Card, bool> criteria)
        {
            return GetCardsWhere(criteria).Any();
        }

        public Card GetCardByIdentifier(string identifier)
        {
            return _cards.FirstOrDefault(c => c.Identifier == identifier);
        }

        public Card FindCard(string identifier)
        {
            return GetCardByIdentifier(identifier);
        }

        public IEnumerable<Card> GetCardsByIdentifier(string identifier)
        {
            return _cards.Where(c => c.Identifier == identifier);
        }

        /// <summary>
        /// The phase after the given one in this turn, or null after the last phase.
        /// </summary>
        public TurnPhase GetNextTurnPhase(TurnPhase turnPhase)
        {
            int index = _turnPhases.IndexOf(turnPhase);
            if (index < 0 || index + 1 >= _turnPhases.Count)
            {
                return null;
            }
            return _turnPhases[index + 1];
        }

        /// <summary>
        /// Moves a card to the top (or bottom) of a location, keeping the game's play order up to
        /// date as the card enters or leaves play.
        /// </summary>
        public void MoveCard(Card card, Location destination, bool toBottom = false, int offset = 0)
        {
            if (card == null)
            {
                return;
            }
            bool wasInPlay = card.Location != null && card.Location.IsInPlay;
            if (card.Location != null)
            {
                card.Location.RemoveCard(card);
            }
            destination.AddCard(card, toBottom, offset);
            if (Game != null)
            {
                if (wasInPlay && !destination.IsInPlay)
                {
                    Game.RemovePlayCardIndex(card);
                }
                else if (!wasInPlay && destination.IsInPlay)
                {
                    Game.AssignPlayCardIndex(card);
                }
            }
        }

        public void PlayCard(Card card)
        {
            MoveCard(card, PlayArea);
        }

        public void PutCards(string[] cardIdentifiers, Location destination, bool toBottom)
        {
            foreach (string identifier in cardIdentifiers)
            {
                Card card = _cards.FirstOrDefault(c => c.Identifier == identifier && c.Location != destination);
                if (card != null)
                {
                    MoveCard(card, destination, toBottom);
                }
                else
                {
                    Log.Warning("PutCards could not find identifier: " + identifier);
                }
            }
        }

        public void PutIntoPlay(params string[] cardIdentifiers)
        {
            PutCards(cardIdentifiers, PlayArea, false);
        }

        public void PutInTrash(params string[] cardIdentifiers)
        {
            PutCards(cardIdentifiers, Trash, false);
        }

        /// <summary>
        /// Puts the named cards on top of the deck, or at its bottom, taking each from wherever it
        /// is (a copy in the deck first). The first named card comes out of the deck first.
        /// </summary>
        public void StackDeck(IEnumerable<string> cardIdentifiers, bool toBottom = false)
        {
            List<Card> stacked = new List<Card>();
            foreach (string identifier in cardIdentifiers)
            {
                Card card = _cards.Where(c => c.Identifier == identifier && !stacked.Contains(c)).OrderBy(c => c.Location == Deck ? 0 : 1).FirstOrDefault();
                if (card != null)
                {
                    stacked.Add(card);
                }
                else
                {
                    Log.Warning("StackDeck could not find identifier: " + identifier);
                }
            }
            if (!toBottom)
            {
                stacked.Reverse();
            }
            foreach (Card card in stacked)
            {
                MoveCard(card, Deck, toBottom);
            }
        }

        public void MoveAllCards(Location from, Location to)
        {
            foreach (Card card in from.Cards.ToList())
            {
                MoveCard(card, to);
            }
        }

        public override string ToString()
        {
            return string.Format("[TurnTaker: Identifier={0}, Deck={1}, PlayArea={2}, Trash={3}]", Identifier, Deck, PlayArea, Trash);
        }

        #endregion Methods
    }
}
