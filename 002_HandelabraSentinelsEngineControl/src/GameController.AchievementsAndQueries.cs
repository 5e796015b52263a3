/*
 * Tracks view-side flags, turns game actions into achievement and promo-card unlocks, and offers
 * card-interaction helpers and state queries for the game controller. Flags are read by asking
 * every handler on the view delegate, with keys made from an identifier plus a fixed suffix. Each
 * coroutine method builds a game action or child enumerator and runs it the same way: with
 * UseUnityCoroutines it yields StartCoroutine, and otherwise it runs the enumerator to completion
 * with ExhaustCoroutine and yields null once. Visibility queries ask every in-play card
 * controller, and a single dissenting answer overrides the default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Controller.Achievements;

namespace Handelabra.Sentinels.Engine.Controller
{
    public partial class GameController
    {
        #region Methods

        /// <summary>
        /// Each handler in the invocation list is called in turn, because invoking a multicast
        /// delegate directly would return only the last handler's value. The result is true as soon
        /// as any handler answers true; with no handlers, or all false, it is false.
        /// </summary>
        public bool GetBooleanFromView(string key)
        {
            if(OnGetBooleanFromViewInvoker != null)
            {
                foreach(GetBooleanFromView tempDelegate in OnGetBooleanFromViewInvoker.GetInvocationList())
                {
                    if(tempDelegate(key))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void SetVillainAsDefeated(string identifier)
        {
            // The key is the identifier with the villain-defeated suffix appended, so each villain
            // identifier gets its own flag in the view.
            SetBooleanInView(identifier + HasVillainBeenDefeatedString, true);
        }

        public bool HasVillainEverBeenDefeated(string identifier)
        {
            // Reads back the same composed key that SetVillainAsDefeated writes, and goes through
            // every view handler like any other flag.
            return GetBooleanFromView(identifier + HasVillainBeenDefeatedString);
        }

        /// <summary>
        /// Works the same way as GetBooleanFromView with the promo suffix appended. The result
        /// stays false unless some handler answers true, including when no handler is attached.
        /// </summary>
        public bool HasPromoCardAlreadyBeenUnlocked(string identifier)
        {
            bool ret = false;
            if(OnGetBooleanFromViewInvoker != null)
            {
                foreach(GetBooleanFromView tempDelegate in OnGetBooleanFromViewInvoker.GetInvocationList())
                {
                    if(tempDelegate(identifier + HasPromoCardBeenUnlockedString))
                    {
                        return true;
                    }
                }
            }
            return ret;
        }

        //###########################################################
        //# CORE LOGIC IN IMPLEMENTING GAME
        //###########################################################

        public void PrintTriggers()
        {
            // Debug output only, passed straight to the trigger manager.
            _triggerManager.DEBUG_PrintTriggers();
        }

        /// <summary>
        /// Each promo unlock that the promo manager reports for this action is run in order and
        /// finishes before the next one starts.
        /// </summary>
        public IEnumerator CheckForPromoCardUnlock(GameAction action)
        {
            IEnumerable<PromoCardUnlockController> unlocks = _promoCardManager.CheckForUnlocks(action);
            foreach(PromoCardUnlockController promo in unlocks)
            {
                IEnumerator unlockE = UnlockPromoCard(promo);
                if(UseUnityCoroutines)
                {
                    yield return StartCoroutine(unlockE);
                }
                else
                {
                    ExhaustCoroutine(unlockE);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Plain achievements are unlocked first, then incremental ones. For an incremental entry
        /// the dictionary value is the step size, so an entry of A mapped to 2 runs
        /// IncrementAchievement(A, 2).
        /// </summary>
        public IEnumerator CheckForAchievements(GameAction action)
        {
            IEnumerable<AchievementController> achievements = _achievementManager.CheckForAchievements(action);
            foreach(AchievementController achievement in achievements)
            {
                IEnumerator e = UnlockAchievement(achievement);
                if(UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
            // The incremental check runs only after every plain unlock above has completed.
            Dictionary<IncrementalAchievementController, int> incrementals = _achievementManager.CheckForIncrementedAchievements(action);
            foreach(IncrementalAchievementController incremental in incrementals.Keys)
            {
                IEnumerator e = IncrementAchievement(incremental, incrementals[incremental]);
                if(UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        public IEnumerator UnlockAchievement(AchievementController achievement)
        {
            // The unlock is wrapped in an action and sent through DoAction, so it passes through
            // the same action pipeline as other game actions.
            UnlockAchievementAction action = new UnlockAchievementAction(this, achievement);
            IEnumerator e = DoAction(action);
            if(UseUnityCoroutines)
            {
                yield return StartCoroutine(e);
            }
            else
            {
                ExhaustCoroutine(e);
                yield return null;
            }
        }

        public IEnumerator IncrementAchievement(IncrementalAchievementController achievement, int amount)
        {
            // The amount goes unchanged into the action; this method does not check it.
            IncrementAchievementAction action = new IncrementAchievementAction(this, achievement, amount);
            IEnumerator e = DoAction(action);
            if(UseUnityCoroutines)
            {
                yield return StartCoroutine(e);
            }
            else
            {
                ExhaustCoroutine(e);
                yield return null;
            }
        }

        public void AddCardControllerToList(CardControllerListType type, CardController cc)
        {
            // A list for a type is created on first use, so callers need no setup per type.
            if(!_cardControllerLists.ContainsKey(type))
            {
                _cardControllerLists.Add(type, new List<CardController>());
            }
            // Duplicates are ignored, so a controller appears at most once in any one type's list.
            if(!_cardControllerLists[type].Contains(cc))
            {
                _cardControllerLists[type].Add(cc);
            }
        }

        public void RemoveCardControllerFromList(CardControllerListType type, CardController cc)
        {
            // Does nothing if the type was never added or the controller is absent. An emptied
            // list stays in the dictionary.
            if(_cardControllerLists.ContainsKey(type) && _cardControllerLists[type].Contains(cc))
            {
                _cardControllerLists[type].Remove(cc);
            }
        }
        
        //###########################################################
        //# CARD INTERACTIONS
        //###########################################################
        
        public IEnumerator MakeTargettable(HeroTurnTakerController decider, Func<Card, bool> cardCriteria, Func<Card, int> maxHP, CardSource cardSource)
        {
            // When targets are not made automatically, the decider first picks among matching
            // cards that are in play and not under another card. Each pick becomes a target with
            // maxHP evaluated for that card.
            if(!ShouldAutoMakeTargets())
            {
                SelectCardsDecision decision = new SelectCardsDecision(this, decider, (Card c) => cardCriteria(c) && c.IsInPlayAndNotUnderCard, SelectionType.MakeTarget, null, false, null, true, true, false, null, null, null, cardSource);
                IEnumerator e = SelectCardsAndDoAction(decision, (SelectCardDecision d) => MakeTargettable(d.SelectedCard, maxHP(d.SelectedCard), cardSource), cardSource: cardSource);
                if(UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
            //collect any matching cards that are not already targets and make them targets
            {
                // This bulk step runs in both modes and takes every matching card that is still
                // not a target. The in-play filter from the selection step is not applied here.
                // For example, if three cards match and the player converts one, the other two are
                // converted here.
                List<Card> remainingCards = FindCardsWhere(cardCriteria).Where(c => !c.IsTarget).ToList();
                // With nothing left to convert, no bulk action is created.
                if(remainingCards.Count() > 0)
                {
                    BulkMakeTargetsAction action = null;
                    // The card source is used as the action's source when given; otherwise the
                    // controller itself is.
                    if(cardSource != null)
                    {
                        action = new BulkMakeTargetsAction(cardSource, remainingCards, maxHP);
                    }
                    else
                    {
                        action = new BulkMakeTargetsAction(this, remainingCards, maxHP);
                    }
                    IEnumerator e = DoAction(action);
                    if(UseUnityCoroutines)
                    {
                        yield return StartCoroutine(e);
                    }
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
            yield break;
        }

        public IEnumerator MakeTargettable(Card card, int maxHP, CardSource cardSource)
        {
            // Single-card form, also used for each pick in the selection above. It uses the same
            // rule for choosing between the card source and the controller as the action's source.
            MakeTargetAction action = null;
            if(cardSource != null)
            {
                action = new MakeTargetAction(cardSource, card, maxHP);
            }
            else
            {
                action = new MakeTargetAction(this, card, maxHP);
            }
            IEnumerator e = DoAction(action);
            if(UseUnityCoroutines)
            {
                yield return StartCoroutine(e);
            }
            else
            {
                ExhaustCoroutine(e);
                yield return null;
            }
            yield break;
        }

        public IEnumerator RemoveTargets(Func<Card, bool> cardCriteria, CardSource cardSource)
        {
            // Every card matching the criteria goes into one bulk removal, including cards that
            // are not targets at the moment.
            IEnumerable<Card> cards = FindCardsWhere(cardCriteria);
            BulkRemoveTargetsAction action = null;
            if(cardSource != null)
            {
                action = new BulkRemoveTargetsAction(cardSource, cards);
            }
            else
            {
                action = new BulkRemoveTargetsAction(this, cards);
            }
            IEnumerator e = DoAction(action);
            if(UseUnityCoroutines)
            {
                yield return StartCoroutine(e);
            }
            else
            {
                ExhaustCoroutine(e);
                yield return null;
            }
            yield break;
        }

        public IEnumerator SwitchCardsAtLocations(TurnTakerController tt, Location source, Location destination, bool shuffleSourceAfterwards = false, bool shuffleDestinationAfterwards = false, bool reverseCardOrder = false, CardSource cardSource = null)
        {
            // Both contents are copied to lists before any move, so the moves below cannot change
            // which cards belong to which side.
            List<Card> sourceCards = source.Cards.ToList();
            List<Card> destinationCards = destination.Cards.ToList();
            //move the cards to their respective OOG locations
            IEnumerator e1 = BulkMoveCards(tt, sourceCards, tt.TurnTaker.OutOfGame, cardSource: cardSource);
            // Both sides are parked out of game first, so neither set is moved onto the other
            // while that location still holds its own cards.
            IEnumerator e2 = BulkMoveCards(tt, destinationCards, tt.TurnTaker.OutOfGame, cardSource: cardSource);
            if(UseUnityCoroutines)
            {
                yield return StartCoroutine(e1);
                yield return StartCoroutine(e2);
            }
            else
            {
                ExhaustCoroutine(e1);
                ExhaustCoroutine(e2);
                yield return null;
            }
            // Reversing changes the order in which each list is handed to the move. A source of A,
            // B, C is passed to the destination as C, B, A.
            if(reverseCardOrder)
            {
                sourceCards.Reverse();
                destinationCards.Reverse();
            }
            //then move them to the new locations
            e1 = BulkMoveCards(tt, sourceCards, destination, cardSource: cardSource);
            e2 = BulkMoveCards(tt, destinationCards, source, cardSource: cardSource);
            if(UseUnityCoroutines)
            {
                yield return StartCoroutine(e1);
                yield return StartCoroutine(e2);
            }
            else
            {
                ExhaustCoroutine(e1);
                ExhaustCoroutine(e2);
                yield return null;
            }
            // Shuffling is optional and runs after the swap has completed. The source is shuffled
            // before the destination.
            if(shuffleSourceAfterwards)
            {
                IEnumerator e = ShuffleCards(source);
                if(UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
            if(shuffleDestinationAfterwards)
            {
                IEnumerator e = ShuffleCards(destination);
                if(UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
            yield break;
        }

        public IEnumerator SelectAndFlipCards(HeroTurnTakerController decisionMaker, LinqCardCriteria cardCriteria, int numberOfCardsToFlip = 1, bool toFaceDown = true, bool optional = false, int? requiredDecisions = null, List<SelectCardDecision> storedResults = null, CardSource cardSource = null)
        {
            // The flip direction chooses the selection type shown to the decision maker; the flip
            // itself does not receive it.
            SelectionType selectionType = toFaceDown ? SelectionType.FlipCardFaceDown : SelectionType.FlipCardFaceUp;
            SelectCardsDecision decision = new SelectCardsDecision(this,
                                                                    decisionMaker,
                                                                    cardCriteria.Criteria,
                                                                    selectionType,
                                                                    numberOfCardsToFlip,
                                                                    optional,
                                                                    requiredDecisions,
                                                                    cardSource: cardSource);

            // Each selected card is flipped through its own controller. When storedResults is
            // given, the completed selections are passed to it.
            IEnumerator e = SelectCardsAndDoAction(decision, (SelectCardDecision d) => FlipCard(FindCardController(d.SelectedCard), cardSource: cardSource), storedResults, cardSource: cardSource);
            if(UseUnityCoroutines)
            {
                yield return StartCoroutine(e);
            }
            else
            {
                ExhaustCoroutine(e);
                yield return null;
            }
            yield break;
        }

        public IEnumerator MoveIntoPlay(TurnTakerController mover, Card card, TurnTaker whosePlayArea, CardSource cardSource= null)
        {
            //move the card to play
            IEnumerator e = MoveCard(mover, card, whosePlayArea.PlayArea, cardSource: cardSource);
            if(UseUnityCoroutines)
            {
                yield return StartCoroutine(e);
            }
            else
            {
                ExhaustCoroutine(e);
                yield return null;
            }
            //add its triggers
            CardController controller = FindCardController(card);
            controller.AddBaseTriggers();
            controller.AddTriggers();
            controller.AddLastTriggers();

            yield break;
        }

        #endregion

        public void LoadAchievementControllers(IEnumerable<Handelabra.Sentinels.Engine.Controller.Achievements.Achievement> achievements)
        {
            // Passed straight to the achievement manager, which holds the controllers that
            // CheckForAchievements queries.
            _achievementManager.LoadAchievementControllers(achievements);
        }

        #region Subroutines

        CardController AskAllCardControllersInPlay(Func<CardController, bool?> questionToAsk, bool assumption)
        {
            // A null answer means the controller has no opinion. The first controller whose answer
            // contradicts the assumption is returned; null means none did.
            foreach(CardController cc in FindCardControllersWhere((Card c) => c.IsInPlayAndNotUnderCard, false))
            {
                bool? answer = questionToAsk(cc);
                if(answer != null && answer.Value != assumption)
                {
                    return cc;
                }
            }
            return null;
        }

        public bool IsTurnTakerVisibleToCardSource(TurnTaker tt, CardSource cardSource)
        {
            // the default assumption is that the given card source knows about this location/card,
            // so that unless a card has explicitly affected whether or not it can be seen, it will be known to everyone 
            return AskAllCardControllersInPlay((CardController cc) =>
            {
                // Visibility is true unless some in-play controller explicitly answers false.
                return cc.IsTurnTakerVisibleToCardSource(tt, cardSource);
            }, true) == null;
        }

        public bool IsCardVisibleToCardSource(Card card, CardSource cardSource)
        {
            // the default assumption is that the given card source knows about this location/card,
            // so that unless a card has explicitly affected whether or not it can be seen, it will be known to everyone 
            return AskAllCardControllersInPlay((CardController cc) =>
            {
                // Same rule as the turn-taker check: a single explicit false from any in-play card
                // makes the card hidden.
                return cc.IsCardVisibleToCardSource(card, cardSource);
            }, true) == null;
        }

        public bool IsGameWinnable()
        {
            // The answer depends only on the villain turn taker controller.
            return FindVillainTurnTakerController().IsGameWinnable();
        }

        public bool IsOnlyNonIncapacitatedHero(string identifier, string characterIdentifier)
        {
            IEnumerable<HeroTurnTaker> allHeroes = AllHeroes;
            // Both the turn-taker identifier and the character card identifier must match, and the
            // hero must still be active.
            IEnumerable<HeroTurnTaker> heroesWithIdentifierAndNotIncapacitated = allHeroes.Where((HeroTurnTaker tt) =>
            {
                return tt.Identifier == identifier && tt.CharacterCard.Identifier == characterIdentifier && !tt.IsIncapacitatedOrOutOfGame;
            });
            // Exactly one match is required. If two active heroes both match, the count is two and
            // the result is false.
            if(heroesWithIdentifierAndNotIncapacitated.Count() == 1)
            {
                // Every other hero must be incapacitated or out of game. For example, a matching
                // active hero A with hero B incapacitated gives true.
                return allHeroes.Except(heroesWithIdentifierAndNotIncapacitated).All((HeroTurnTaker tt) =>
                {
                    return tt.IsIncapacitatedOrOutOfGame;
                });
            }
            return false;
        }

        public bool DidAnswerYes(YesNoDecision decision)
        {
            bool yes = true;
            // A null decision or an unanswered one both give false through the null-conditional
            // comparison.
            return decision?.Answer == yes;
        }

        public bool WillBeDestroyed(Card card)
        {
            // The card's pending-destruction flag is not enough on its own, because being
            // indestructible overrides it.
            return card.WillBeDestroyed && !IsCardIndestructible(card);
        }

        public TurnTaker GetSelectedTurnTaker(List<SelectTurnTakerDecision> list)
        {
            // Returns the turn taker of the first completed decision, or null when the list is
            // empty or no decision was completed.
            return list.Where(d => d.Completed).Select(d => d.SelectedTurnTaker).FirstOrDefault();
        }

        public bool IsLeavingPlay(Card card, Location destination)
        {
            // True only when the card is in play and the destination is not. One-shot cards never
            // count as leaving play.
            return (card).IsInPlay && !destination.IsInPlay && !card.IsOneShot;
        }

        #endregion
    }
}
