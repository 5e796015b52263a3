/*
 * Helpers that run nested routines, answer other cards' questions about damage and drawing, deal
 * and increase damage, and move, search for and destroy cards. Most methods pass straight through
 * to GameController, adding GetCardSource() unless the caller supplies a cardSource, and adding
 * DecisionMaker where GameController needs a hero to choose. The multi-step helpers
 * (SelectCardAndMoveThisCardNextToIt, DestroyThisCardAfter, SearchForCards) chain their steps
 * through Run, which hands each nested routine to GameController in turn. A selection's stored
 * decisions are then passed as decision sources to the move that follows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// The helpers card controllers call: most hand on to the GameController with this card as the
    /// source and, where the GameController asks for a hero, this card's decision maker.
    /// </summary>
    public partial class CardController
    {
        #region Running routines

        /// <summary>
        /// Under Unity, yielding the result of StartCoroutine makes the caller wait until the
        /// nested routine completes. Otherwise GameController.ExhaustCoroutine is called directly,
        /// and the single yield of null keeps this method an iterator that produces one item.
        /// </summary>
        protected IEnumerator Run(IEnumerator coroutine)
        {
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        #endregion Running routines

        #region Questions other cards ask

        /// <summary>
        /// Null when this card has no say; false when it stops the card from dealing damage.
        /// </summary>
        public virtual bool? CanCardDealDamage(Card card)
        {
            // The base version returns null, so a card that does not override this method leaves
            // the question to other cards.
            return null;
        }

        /// <summary>
        /// Null when this card has no say; false when it stops the turn taker's action of type T.
        /// </summary>
        public virtual bool? CanTurnTakerPerformAction<T>(TurnTakerController turnTakerController) where T : GameAction
        {
            // A CannotDrawCards trigger this card still has stops the draws it cancels.
            if (typeof(T) == typeof(DrawCardAction) && _cannotDrawCardsCriteria.Any(c => _triggers.Contains(c.Key) && c.Value(turnTakerController)))
            {
                return false;
            }
            // Any other action type, or no live matching criterion, leaves the answer to other
            // cards.
            return null;
        }

        #endregion Questions other cards ask

        #region Damage

        public IEnumerator DealDamage(Card source, Card target, int amount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, TargetInfo damageSourceInfo = null, CardSource cardSource = null)
        {
            // A cardSource passed by the caller wins; without one, this card is recorded as the
            // source.
            return GameController.DealDamage(source, target, amount, type, isIrreducible, optional, storedResults, addStatusEffect, damageSourceInfo, cardSource ?? GetCardSource());
        }

        public IEnumerator DealDamage(Card source, Card target, Func<Card, int?> dynamicAmount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, TargetInfo damageSourceInfo = null, CardSource cardSource = null)
        {
            // The same as the fixed-amount overload, except that the amount comes from
            // dynamicAmount, which is given a card.
            return GameController.DealDamage(source, target, dynamicAmount, type, isIrreducible, optional, storedResults, addStatusEffect, damageSourceInfo, cardSource ?? GetCardSource());
        }

        /// <summary>
        /// The source deals damage to every target that meets the criteria.
        /// </summary>
        public IEnumerator DealDamage(Card source, Func<Card, bool> targetCriteria, int amount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, IEnumerable<DealDamageAction> followUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotPerformAction = false, TargetInfo exceptFor = null, TargetInfo damageSourceInfo = null, CardSource cardSource = null)
        {
            // DecisionMaker is the hero GameController asks whenever this area damage needs a
            // player's choice.
            return GameController.DealDamage(DecisionMaker, source, targetCriteria, amount, type, isIrreducible, optional, storedResults, followUpDamageInformation, addStatusEffect, selectTargetsEvenIfCannotPerformAction, exceptFor, damageSourceInfo, cardSource ?? GetCardSource());
        }

        public IEnumerator DealDamage(Card source, Func<Card, bool> targetCriteria, Func<Card, int?> dynamicAmount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotPerformAction = false, Func<int> dynamicNumberOfTargets = null, TargetInfo damageSourceInfo = null, CardSource cardSource = null)
        {
            // Here the amount, the follow-up damage and the number of targets all come from
            // functions instead of fixed values.
            return GameController.DealDamage(DecisionMaker, source, targetCriteria, dynamicAmount, type, isIrreducible, optional, storedResults, dynamicFollowUpDamageInformation, addStatusEffect, selectTargetsEvenIfCannotPerformAction, dynamicNumberOfTargets, damageSourceInfo, cardSource ?? GetCardSource());
        }

        public IEnumerator SelectTargetAndRedirectDamage(DealDamageAction dealDamage, Func<Card, bool> criteria = null, bool optional = false, List<SelectCardDecision> storedResults = null)
        {
            // A null criteria becomes c => true, so any target can be picked to receive the
            // redirected damage.
            return GameController.SelectTargetAndRedirectDamage(DecisionMaker, criteria ?? (c => true), dealDamage, optional, storedResults, GetCardSource());
        }

        /// <summary>
        /// Damage that meets the criteria is increased by the amount, or by what dynamicAmount
        /// gives for it when no amount is set.
        /// </summary>
        public ITrigger AddIncreaseDamageTrigger(Func<DealDamageAction, bool> criteria, int? amount, bool isOngoing = false, Func<DealDamageAction, int> dynamicAmount = null)
        {
            // A set amount wins: with amount 2, every matching damage is increased by 2. When
            // amount is null, dynamicAmount is given the damage action and its result is the
            // increase.
            Func<DealDamageAction, IEnumerator> response = dd => amount.HasValue ? GameController.IncreaseDamage(dd, amount.Value, false, GetCardSource()) : GameController.IncreaseDamage(dd, dynamicAmount, GetCardSource());
            // The Before timing lets the increase change the damage before it is dealt.
            return AddTrigger<DealDamageAction>(criteria, response, TriggerType.IncreaseDamage, TriggerTiming.Before);
        }

        public ITrigger AddIncreaseDamageTrigger(Func<DealDamageAction, bool> criteria, Func<DealDamageAction, int> dynamicAmount)
        {
            // Passing a null amount makes the main overload use dynamicAmount.
            return AddIncreaseDamageTrigger(criteria, null, false, dynamicAmount);
        }

        /// <summary>
        /// The targets in play that meet the criteria, lowest HP first.
        /// </summary>
        public IEnumerable<Card> OrderTargetsByLowestHitPoints(Func<Card, bool> criteria)
        {
            // OrderBy is stable, so targets with equal HP keep the order FindTargetsInPlay gave
            // them. HP 5, 2 and 7 come out as 2, 5, 7. ToList fixes that order at the moment of
            // the call.
            return GameController.FindTargetsInPlay(criteria).OrderBy(c => c.HitPoints.Value).ToList();
        }

        public IEnumerator RemoveTargets(Func<Card, bool> cardCriteria)
        {
            return GameController.RemoveTargets(cardCriteria, GetCardSource());
        }

        #endregion Damage

        #region Moving cards

        public IEnumerator MoveCard(Card moveCard, Location destination, bool toBottom = false, bool isPutIntoPlay = false, bool playCardIfMovingToPlayArea = true, bool evenIfIndestructible = false, bool showMessage = false, IEnumerable<IDecision> decisionSources = null, TurnTaker responsibleTurnTaker = null, List<MoveCardAction> storedResults = null, CardSource cardSource = null)
        {
            // This card's turn taker controller is passed as the mover.
            return GameController.MoveCard(TurnTakerController, moveCard, destination, toBottom, isPutIntoPlay, playCardIfMovingToPlayArea, null, showMessage, decisionSources, responsibleTurnTaker, storedResults, cardSource ?? GetCardSource());
        }

        public IEnumerator BulkMoveCards(IEnumerable<Card> cards, Location destination, bool toBottom = false, TurnTaker responsibleTurnTaker = null)
        {
            // ToList evaluates a lazy query over the cards once, before any of them changes
            // location.
            return GameController.BulkMoveCards(TurnTakerController, cards.ToList(), destination, toBottom, GetCardSource(), responsibleTurnTaker);
        }

        /// <summary>
        /// The hero picks a card that meets the criteria, and this card moves next to it. A card
        /// that adds its triggers only once it is placed (AllowAddingTriggersBeforePlay off) asks
        /// for them with addTriggers.
        /// </summary>
        public IEnumerator SelectCardAndMoveThisCardNextToIt(Func<Card, bool> criteria, List<SelectCardDecision> storedResults = null, bool addTriggers = false)
        {
            // Without a caller list, a local list still lets the selection be read back below.
            List<SelectCardDecision> decisions = storedResults ?? new List<SelectCardDecision>();
            // The candidates leave out this card itself and any card that is under another card.
            IEnumerable<Card> choices = GameController.FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c != Card && criteria(c));
            // Choosing is not optional (false), and the choice may be made automatically (true).
            yield return Run(GameController.SelectCardAndStoreResults(DecisionMaker, SelectionType.MoveCardNextToCard, choices, decisions, false, true, cardSource: GetCardSource()));
            // LastOrDefault takes the decision just made, even when the caller's list already held
            // earlier ones.
            SelectCardDecision decision = decisions.LastOrDefault();
            if (decision != null && decision.SelectedCard != null)
            {
                // isPutIntoPlay and playCardIfMovingToPlayArea are both false, so the card is
                // placed next to its host without being played.
                yield return Run(GameController.MoveCard(TurnTakerController, Card, decision.SelectedCard.NextToLocation, false, false, false, null, false, decisions.Cast<IDecision>(), null, null, GetCardSource()));
            }
            // Triggers are added even when no card was selected and this card did not move.
            if (addTriggers)
            {
                AddTriggers();
            }
        }

        public Card FindCard(string identifier)
        {
            // Gives the first card with that identifier, or null if there is none.
            return GameController.FindCardsWhere(c => c.Identifier == identifier, false).FirstOrDefault();
        }

        public IEnumerator MoveIntoPlay(TurnTakerController mover, Card card, TurnTaker whosePlayArea)
        {
            return GameController.MoveIntoPlay(mover, card, whosePlayArea, GetCardSource());
        }

        public bool IsNextToCard(Card card)
        {
            // True only while this card sits in a next-to location whose owner card is the given
            // card.
            return Card.Location.IsNextToCard && Card.Location.OwnerCard == card;
        }

        /// <summary>
        /// When the card this card is next to leaves play, the additional response runs and this
        /// card is destroyed.
        /// </summary>
        public void AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger(IEnumerator additionalResponse = null)
        {
            // Card.Location is read each time the trigger is checked, so the test follows wherever
            // this card is at that moment.
            Func<Card, bool> isOwner = c => Card.Location.IsNextToCard && Card.Location.OwnerCard == c;
            Func<GameAction, IEnumerator> response = a => DestroyThisCardAfter(additionalResponse);
            // Covers the host card being destroyed.
            AddTrigger<DestroyCardAction>(d => d.WasCardDestroyed && isOwner(d.CardToDestroy.Card), d => response(d), TriggerType.DestroyCard, TriggerTiming.After);
            // Covers the host card being moved to any location that is not in play, even without
            // being destroyed.
            AddTrigger<MoveCardAction>(m => isOwner(m.CardToMove) && !m.Destination.IsInPlay, m => response(m), TriggerType.DestroyCard, TriggerTiming.After);
        }

        private IEnumerator DestroyThisCardAfter(IEnumerator additionalResponse)
        {
            // The additional response runs first, so it still happens before this card is
            // destroyed.
            if (additionalResponse != null)
            {
                yield return Run(additionalResponse);
            }
            yield return Run(GameController.DestroyCard(this, cardSource: GetCardSource()));
        }

        /// <summary>
        /// The hero searches their deck and/or trash for cards that meet the criteria, at least
        /// minNumberOfCards and at most maxNumberOfCards, and puts each into play, into their hand
        /// or on their deck. A searched deck is shuffled afterwards.
        /// </summary>
        public IEnumerator SearchForCards(HeroTurnTakerController hero, bool searchDeck, bool searchTrash, int? minNumberOfCards, int maxNumberOfCards, LinqCardCriteria criteria, bool putIntoPlay = false, bool putInHand = true, bool putOnDeck = false, bool optional = false, List<Card> storedResults = null, bool shuffleAfterwards = true)
        {
            HeroTurnTaker heroTurnTaker = hero.HeroTurnTaker;
            // An optional search requires no picks; otherwise minNumberOfCards picks are required,
            // or none when it is null.
            int required = optional ? 0 : (minNumberOfCards ?? 0);
            for (int i = 0; i < maxNumberOfCards; i++)
            {
                // The choices are found again on every pass, because each pick has already been
                // moved out of the deck or trash.
                IEnumerable<Card> choices = heroTurnTaker.GetAllCards().Where(c => ((searchDeck && c.Location == heroTurnTaker.Deck) || (searchTrash && c.Location == heroTurnTaker.Trash)) && criteria.Criteria(c)).ToList();
                if (!choices.Any())
                {
                    // The "not found" message is sent only when nothing matched on the first pass;
                    // running out later ends the search quietly.
                    if (i == 0)
                    {
                        yield return Run(GameController.SendMessageAction("No " + criteria.GetDescription() + " was found.", Priority.Medium, GetCardSource()));
                    }
                    break;
                }
                List<SelectCardDecision> decisions = new List<SelectCardDecision>();
                // Putting into play takes precedence over putting on the deck, and the hand is the
                // default.
                SelectionType type = putIntoPlay ? SelectionType.PutIntoPlay : (putOnDeck ? SelectionType.MoveCardOnDeck : SelectionType.MoveCardToHand);
                // A pick becomes optional once i reaches the required count. With min 1, max 2 and
                // optional false, the first pick is required and the second may be declined.
                yield return Run(GameController.SelectCardAndStoreResults(hero, type, choices, decisions, i >= required, true, cardSource: GetCardSource()));
                Card selected = decisions.Select(d => d.SelectedCard).FirstOrDefault();
                if (selected == null)
                {
                    // A declined pick ends the search, even if more picks were allowed.
                    break;
                }
                if (storedResults != null)
                {
                    // The card is recorded before it is moved.
                    storedResults.Add(selected);
                }
                Location destination = putIntoPlay ? heroTurnTaker.PlayArea : (putOnDeck ? heroTurnTaker.Deck : heroTurnTaker.Hand);
                yield return Run(GameController.MoveCard(hero, selected, destination, false, putIntoPlay, true, null, true, decisions.Cast<IDecision>(), null, null, GetCardSource()));
            }
            // The deck is shuffled even when nothing was found, because the break statements above
            // still reach this step.
            if (searchDeck && shuffleAfterwards)
            {
                yield return Run(GameController.ShuffleCards(heroTurnTaker.Deck, GetCardSource()));
            }
        }

        #endregion Moving cards

        #region Game over

        public IEnumerator GameOver(EndingResult endingResult, string endingText)
        {
            // The ending is reported with this card as its source.
            return GameController.GameOver(endingResult, endingText, GetCardSource());
        }

        #endregion Game over
    }
}
