using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Controls one turn taker: it holds the controllers of the turn taker's cards and runs the
    /// deck's own setup in StartGame. Decks with their own rules subclass it.
    /// </summary>
    public class TurnTakerController
    {
        private List<CardController> _cardControllers = new List<CardController>();

        public TurnTakerController(TurnTaker turnTaker, GameController gameController)
        {
            TurnTaker = turnTaker;
            GameController = gameController;
        }

        #region Properties

        public TurnTaker TurnTaker { get; private set; }

        public GameController GameController { get; private set; }

        public IEnumerable<CardController> CardControllers
        {
            get { return _cardControllers; }
        }

        public string Name
        {
            get { return TurnTaker.Name; }
        }

        public Card CharacterCard
        {
            get { return TurnTaker.CharacterCard; }
        }

        public CharacterCardController CharacterCardController
        {
            get { return CharacterCard != null ? FindCardController(CharacterCard) as CharacterCardController : null; }
        }

        public bool UseUnityCoroutines
        {
            get { return GameController.UseUnityCoroutines; }
        }

        public int H
        {
            get { return GameController.Game.H; }
        }

        public bool IsHero
        {
            get { return TurnTaker.IsHero; }
        }

        public bool CanPlayCards
        {
            get { return GameController.CanPerformAction<PlayCardAction>(this); }
        }

        /// <summary>
        /// Strings this turn taker shows in the effects list; none in the base.
        /// </summary>
        protected virtual IEnumerable<SpecialString> SpecialStrings
        {
            get { return new SpecialString[0]; }
        }

        #endregion Properties

        #region Hooks

        /// <summary>
        /// The deck's setup at the start of the game. The base has none: the turn taker's cards
        /// are already placed and its deck shuffled.
        /// </summary>
        public virtual IEnumerator StartGame()
        {
            yield break;
        }

        public virtual void AddTriggers()
        {
        }

        /// <summary>
        /// Whether the heroes can still win against this turn taker.
        /// </summary>
        public virtual bool IsGameWinnable()
        {
            return true;
        }

        #endregion Hooks

        #region Methods

        public void AddCardController(CardController cardController)
        {
            _cardControllers.Add(cardController);
        }

        public CardController FindCardController(Card card)
        {
            return _cardControllers.FirstOrDefault(cc => cc.Card == card);
        }

        public HeroTurnTakerController ToHero()
        {
            return this as HeroTurnTakerController;
        }

        public IEnumerable<SpecialString> GetSpecialStringsForEffectsList()
        {
            return SpecialStrings;
        }

        public IEnumerable<Card> FindCardsWhere(Func<Card, bool> criteria)
        {
            return TurnTaker.GetCardsWhere(criteria);
        }

        /// <summary>
        /// Puts the given number of cards that meet the criteria from the deck into play, then
        /// shuffles the deck.
        /// </summary>
        public IEnumerator PutCardsIntoPlay_ShuffleDeck(LinqCardCriteria criteria, int numberOfCards)
        {
            CardSource cardSource = CharacterCardController != null ? new CardSource(CharacterCardController) : null;
            List<Card> cards = TurnTaker.Deck.Cards.Where(criteria.Criteria).Reverse().Take(numberOfCards).ToList();
            foreach (Card card in cards)
            {
                IEnumerator play = GameController.PlayCard(this, card, true, cardSource: cardSource);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(play);
                }
                else
                {
                    GameController.ExhaustCoroutine(play);
                }
            }
            IEnumerator shuffle = GameController.ShuffleCards(TurnTaker.Deck, cardSource);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(shuffle);
            }
            else
            {
                GameController.ExhaustCoroutine(shuffle);
            }
        }

        public override string ToString()
        {
            return string.Format("[{0}: TurnTaker={1}]", GetType().Name, TurnTaker.Identifier);
        }

        #endregion Methods
    }
}
