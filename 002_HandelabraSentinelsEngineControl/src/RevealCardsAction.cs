/*
 * A game action that reveals cards from the top or bottom of a location and moves them to their
 * owners' Revealed locations. The constructor used chooses the mode: a fixed count, or revealing
 * until a predicate has matched a set number of cards. The CardSource overloads delegate to the
 * GameController ones and then record the source. Afterwards RevealedCards, MatchingCards and
 * NonMatchingCards expose the result, and the cards are left in Revealed for other code to return.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class RevealCardsAction : GameAction
    {

        /// <summary>
        /// Count mode: RevealCardsUntil stays null, so DoActionOnSuccess falls through to the
        /// NumberOfCards branch.
        /// </summary>
        public RevealCardsAction(GameController gameController, Location location, int numberOfCards, bool fromBottom)
            : base(gameController)
        {
            SearchLocation = location;
            NumberOfCards = numberOfCards;
            MatchingCards = new List<Card>();
            FromBottom = fromBottom;
        }

        /// <summary>
        /// Predicate mode: NumberOfCards stays null, and revealing stops once NumberOfMatches cards
        /// have satisfied revealCardsUntil.
        /// </summary>
        public RevealCardsAction(GameController gameController, Location location, Func<Card, bool> revealCardsUntil, int numberOfMatches, bool fromBottom)
            : base(gameController)
        {
            SearchLocation = location;
            RevealCardsUntil = revealCardsUntil;
            NumberOfMatches = numberOfMatches;
            MatchingCards = new List<Card>();
            FromBottom = fromBottom;
        }

        public RevealCardsAction(CardSource cardSource, Location location, int numberOfCards, bool fromBottom)
            : this(cardSource.GameController, location, numberOfCards, fromBottom)
        {
            CardSource = cardSource;
        }

        public RevealCardsAction(CardSource cardSource, Location location, Func<Card, bool> revealCardsUntil, int numberOfMatches, bool fromBottom)
            : this(cardSource.GameController, location, revealCardsUntil, numberOfMatches, fromBottom)
        {
            CardSource = cardSource;
        }

        /// <summary>
        /// Only predicate mode adds to MatchingCards, so this is always false after a count-mode
        /// reveal.
        /// </summary>
        public bool FoundMatchingCards { get { return MatchingCards.Count() > 0; } }
        public bool FromBottom { get; private set; }
        public List<Card> MatchingCards { get; private set; }
        /// <summary>
        /// Builds a fresh list on each read; in count mode it holds every revealed card.
        /// </summary>
        public IEnumerable<Card> NonMatchingCards
        {
            get
            {
                return RevealedCards.Where(card => !MatchingCards.Contains(card)).ToList();
            }
        }

        /// <summary>
        /// Nullable so that, once RevealCardsUntil is found null, a missing count can be told apart
        /// and warned about.
        /// </summary>
        public int? NumberOfCards { get; private set; }

        public int NumberOfMatches { get; private set; }

        /// <summary>
        /// Kept in reveal order, and only DoActionOnSuccess adds to it.
        /// </summary>
        private List<Card> _revealedCards = new List<Card>();

        public Func<Card, bool> RevealCardsUntil { get; private set; }

        public IEnumerable<Card> RevealedCards { get { return _revealedCards; } }

        public Location SearchLocation { get; private set; }

        public RevealedCardDisplay RevealedCardDisplay { get; set; }


        protected override IEnumerator DoActionOnSuccess()
        {
            if (RevealCardsUntil != null)
            {
                // Cards are moved one at a time only when a turn taker named Ambuscade exists and
                // some card in its deck is face up. Otherwise they are moved together after the
                // loop.
                TurnTakerController ambuscade = GameController.FindTurnTakerController("Ambuscade");
                bool useBulkMove = ambuscade == null || ambuscade.TurnTaker.Deck.Cards.All((Card c) => !c.IsFaceUp);
                // The snapshot keeps indices stable while cards leave SearchLocation. Reversing it
                // for top reveals puts the top card at index 0.
                List<Card> cardsToReveal = SearchLocation.Cards.ToList();
                if (!FromBottom)
                {
                    cardsToReveal.Reverse();
                }
                // Stops only when the match count equals NumberOfMatches or the cards run out.
                // With NumberOfMatches 0 nothing is revealed at all.
                for (int i = 0; MatchingCards.Count() != NumberOfMatches; i++)
                {
                    // Past the end of the snapshot this yields null, which takes the break below.
                    Card card = cardsToReveal.ElementAtOrDefault(i);
                    if (card != null)
                    {
                        if (!useBulkMove)
                        {
                            // Account for the cards moving multiple times
                            Log.Silent = true;
                            // In the one-at-a-time path the card is already in its owner's
                            // Revealed location before RevealCardsUntil tests it.
                            IEnumerator moveE = GameController.MoveCard(null, card, card.Owner.Revealed, toBottom: false, showMessage: false, cardSource: CardSource);
                            if (this.UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(moveE);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(moveE);
                            }
                            Log.Silent = false;
                        }

                        _revealedCards.Add(card);

                        // Adds the card's MagicNumber in brackets to the log line when it has one.
                        string magic = card.MagicNumber.HasValue ? " [" + card.MagicNumber.Value + "]" : string.Empty;

                        // Example: with NumberOfMatches 1 and the third card matching, cards one
                        // and two go only into RevealedCards, card three goes into both lists, and
                        // the loop ends.
                        if (RevealCardsUntil(card))
                        {
                            Log.Debug(LogName.ResolvedAction, "Revealed matching card: " + card.Title + magic);
                            MatchingCards.Add(card);
                        }
                        else
                        {
                            Log.Debug(LogName.ResolvedAction, "Revealed card: " + card.Title + magic);
                        }
                    }
                    else
                    {
                        Log.Debug("Ran out of cards to reveal.");
                        break;
                    }
                }
                // Every revealed card goes to the Revealed location of the first card's owner,
                // matched or not. The emptiness check keeps First() from throwing.
                if (useBulkMove && _revealedCards.Count > 0)
                {
                    // Account for bulk movement to prevent external triggers
                    Log.Silent = true;
                    IEnumerator bulkMove = GameController.BulkMoveCards(null, _revealedCards, _revealedCards.First().Owner.Revealed, toBottom: false, cardSource: CardSource);
                    if (this.UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(bulkMove);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(bulkMove);
                    }
                    Log.Silent = false;
                }
            }
            else if (NumberOfCards.HasValue)
            {
                // Revealing from an empty location only sends a high-priority message, naming and
                // showing the source card when there is one.
                if (SearchLocation.IsEmpty)
                {
                    string source = string.Empty;
                    List<Card> showCards = new List<Card>();
                    if (CardSource != null)
                    {
                        source = "for " + CardSource.Card.Title + " ";
                        showCards.Add(CardSource.Card);
                    }
                    IEnumerator messageE = GameController.SendMessageAction("There are no cards in " + SearchLocation.GetFriendlyName() + " " + source + "to reveal.", Priority.High, CardSource, showCards, false);
                    if (this.UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(messageE);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(messageE);
                    }
                }
                else
                {
                    // TopCard or BottomCard is read again on each pass. This works because each
                    // card is moved out before the next read, so NumberOfCards 3 reveals the next
                    // three cards in turn.
                    for (int i = 0; i < NumberOfCards.Value; i++)
                    {
                        Card card = FromBottom ? SearchLocation.BottomCard : SearchLocation.TopCard;
                        if (card != null)
                        {
                            string magic = card.MagicNumber.HasValue ? " [" + card.MagicNumber.Value + "]" : string.Empty;
                            // Unlike predicate mode, the card is logged before it moves, and every
                            // card moves singly regardless of Ambuscade.
                            Log.Debug(LogName.ResolvedAction, "Revealed card: " + card.Title + magic);
                            // Account for the cards moving multiple times
                            Log.Silent = true;
                            IEnumerator moveE = GameController.MoveCard(null, card, card.Owner.Revealed, toBottom: false, showMessage: false, cardSource: CardSource);
                            if (this.UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(moveE);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(moveE);
                            }
                            Log.Silent = false;
                            _revealedCards.Add(card);
                        }
                        else
                        {
                            // A location holding fewer cards than NumberOfCards ends early, and
                            // RevealedCards keeps what was available.
                            Log.Debug("Ran out of cards to reveal.");
                            break;
                        }
                    }
                }
            }
            else
            {
                // Reached only when neither a predicate nor a count was supplied, and nothing is
                // revealed.
                Log.Warning("Reveal cards was called, but there is not a criteria nor a number of cards provided.");
            }

            yield break;
        }


        /// <summary>
        /// Checks that the source card's owner satisfies first and the searched location's owner
        /// satisfies second. Without a CardSource it returns false, never null.
        /// </summary>
        public override bool? DoesFirstTurnTakerAffectSecondTurnTaker(Func<TurnTaker, bool> first, Func<TurnTaker, bool> second)
        {
            bool opinion = false;
            if (CardSource != null)
            {
                opinion = first(CardSource.Card.Owner) && second(SearchLocation.OwnerTurnTaker);
            }
            return opinion;
        }
    }
}
