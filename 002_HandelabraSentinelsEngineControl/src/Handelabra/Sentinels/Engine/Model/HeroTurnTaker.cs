/*
 * Models a hero player. It adds a Hand location to the inherited locations, deals an opening hand
 * from the deck, and moves cards among deck, hand and trash through the inherited MoveCard and
 * PutCards helpers. DrawCard records each draw in the game journal before moving the card, and
 * ReplaceHand rebuilds the hand from a list of card identifiers. UpdateTurnPhasesForFlipped
 * replaces the action phases with a single incapacitated phase. The incapacitated state is read
 * from the character card, and TurnPhaseFactory uses the same check when it builds phases.
 */
namespace Handelabra.Sentinels.Engine.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public class HeroTurnTaker : TurnTaker
    {
        #region Constructors (1)

        public HeroTurnTaker(Game game, DeckDefinition deckDefinition, string promoIdentifier)
            : base(game, deckDefinition, promoIdentifier)
        {
            // The hand must be created and added to _locations before the draw loop, because
            // DrawCard moves cards into Hand.
            Hand = new Location(this, Model.LocationName.Hand);

            _locations.Add(Hand);

            // Draw starting hand
            for (int i = 0; i < 4; i++)
            {
                // Four draws, each taken from the top of the deck and recorded in the journal like
                // any other draw.
                DrawCard();
            }
        }

        #endregion Constructors

        #region Properties (4)

        public Location Hand { get; private set; }

        public bool HasCardsInHand
        {
            get
            {
                return Hand.Cards.Count() > 0;
            }
        }

        public bool HasDestroyableCards
        {
            get
            {
                return GetAllCards(true).Any(c => c.IsInPlay && !c.IsCharacter);
            }
        }

        public int NumberOfCardsInHand
        {
            get
            {
                return Hand.Cards.Count();
            }
        }

        #endregion Properties

        #region Methods (6)

        public bool IsIncapacitatedOrOutOfGame
        {
            get
            {
                // True when the character card is flipped or sits in an out-of-game location.
                return this.CharacterCard.IsFlipped || this.CharacterCard.Location.IsOutOfGame;
            }
        }

        // Public Methods (5) 

        public void DiscardCard(Card card)
        {
            MoveCard(card, Trash, false);
        }

        public Card DrawCard()
        {
            // TopCard is the last entry of the deck's list, or null when the deck is empty. The
            // journal entry is written before the card leaves the deck.
            var card = Deck.TopCard;
            this.Game.Journal.RecordDrawCard(this, card);
            MoveCard(card, Hand);
            return card;
        }

        public void PutInHand(Card card)
        {
            MoveCard(card, Hand);
        }

        public void PutInHand(params string[] cardIdentifiers)
        {
            PutCards(cardIdentifiers, Hand, false);
        }

        public void ReplaceHand(params string[] cardIdentifiers)
        {
            // The whole hand goes back to the deck first, so requested cards are found there even
            // if they were already in hand.
            MoveAllCards(Hand, Deck);
            List<Card> heroDeck = Deck.Cards.Where(c => cardIdentifiers.Contains(c.Identifier)).ToList();

            foreach (var identifier in cardIdentifiers)
            {
                // Each match is removed from heroDeck, so a repeated identifier takes a different
                // copy. With ["x","x"] and two x cards in the deck, both move; with only one, one
                // moves and a warning is logged for the second.
                Card nextCard = heroDeck.FirstOrDefault(c => c.Identifier == identifier);
                if (nextCard != null)
                {
                    MoveCard(nextCard, Hand);
                    heroDeck.Remove(nextCard);
                }
                else
                {
                    Log.Warning("StackHand called identifier that could not be found: " + identifier);
                }
            }
        }

        public void UpdateTurnPhasesForFlipped()
        {
            // Keeps only the Start and End phases, then inserts the incapacitated phase at index
            // 1, which relies on Start being first. [Start, PlayCard, UsePower, DrawCard, End]
            // becomes [Start, UseIncapacitatedAbility, End].
            _turnPhases.RemoveAll(t => !t.IsStart && !t.IsEnd);
            var turnPhase = new TurnPhase(this, Phase.UseIncapacitatedAbility);

            _turnPhases.Insert(1, turnPhase);
        }
        #endregion Methods
    }
}
