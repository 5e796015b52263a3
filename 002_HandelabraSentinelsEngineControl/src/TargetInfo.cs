/*
 * Describes how to pick targets, either by hit-point rank or by which active heroes have the most
 * or fewest matching cards in play, and turns that description into cards through GetTargets. Each
 * constructor fixes the mode: the HP ones set HighestLowestHPValue, and the card-count one sets
 * MostFewestCardsValue, leaving the other null. GetTargets evaluates Ranking and NumberOfTargets
 * when it runs, drives the matching game controller search, and appends the chosen cards to the
 * caller's list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class TargetInfo
    {
        /// <summary>
        /// Only one of these two is set per instance; GetTargets branches on whichever has a value,
        /// checking HP first.
        /// </summary>
        public HighestLowestHP? HighestLowestHPValue;
        public MostFewestCards? MostFewestCardsValue;

        public Func<int> Ranking;
        public Func<int> NumberOfTargets;
        public Func<Card, bool> TargetCriteria;

        public Func<TurnTaker, bool> TurnTakerCriteria;
        public Func<Card, bool> CardInPlayCriteria;

        /// <summary>
        /// Wraps fixed numbers in delegates so both HP constructors share one path.
        /// </summary>
        public TargetInfo(HighestLowestHP highestLowest, int ranking, int numberOfTargets, Func<Card, bool> targetCriteria)
            : this(highestLowest, () => ranking, () => numberOfTargets, targetCriteria)
        {
        }

        public TargetInfo(HighestLowestHP highestLowest, Func<int> ranking, Func<int> numberOfTargets, Func<Card, bool> targetCriteria)
        {
            HighestLowestHPValue = highestLowest;
            Ranking = ranking;
            NumberOfTargets = numberOfTargets;
            TargetCriteria = targetCriteria;
        }

        public TargetInfo(MostFewestCards mostLeast, Func<int> ranking, Func<int> numberOfTargets, Func<Card, bool> targetCriteria, Func<Card, bool> cardInPlayCriteria)
        {
            MostFewestCardsValue = mostLeast;
            Ranking = ranking;
            NumberOfTargets = numberOfTargets;

            // Null criteria default to accepting every card, so GetTargets can call them without
            // null checks in the card-count mode.
            if (targetCriteria == null)
            {
                targetCriteria = (Card c) => true;
            }

            TargetCriteria = targetCriteria;

            if (cardInPlayCriteria == null)
            {
                cardInPlayCriteria = (Card c) => true;
            }

            CardInPlayCriteria = cardInPlayCriteria;
        }

        public IEnumerator GetTargets(GameController gameController, List<Card> storedResults, GameAction gameAction, CardSource cardSource)
        {
            List<Card> results = new List<Card>();

            List<TurnTaker> storedTurnTakers = new List<TurnTaker>();

            IEnumerator coroutine = null;
            if (HighestLowestHPValue.HasValue && HighestLowestHPValue.Value == HighestLowestHP.HighestHP)
            {
                coroutine = gameController.FindTargetsWithHighestHitPoints(Ranking(),
                                                                            NumberOfTargets(),
                                                                            TargetCriteria,
                                                                            results,
                                                                            gameAction,
                                                                            null,
                                                                            cardSource);
            }
            else if (HighestLowestHPValue.HasValue && HighestLowestHPValue.Value == HighestLowestHP.LowestHP)
            {
                coroutine = gameController.FindTargetsWithLowestHitPoints(Ranking(),
                                                                            NumberOfTargets(),
                                                                            TargetCriteria,
                                                                            results,
                                                                            gameAction,
                                                                            null,
                                                                            cardSource);
            }
            else if (MostFewestCardsValue.HasValue)
            {
                // MostCardsInPlay selects most; any other value selects fewest.
                bool most = MostFewestCardsValue.Value == MostFewestCards.MostCardsInPlay;

                // Only heroes that are neither incapacitated nor out of the game are ranked.
                Func<TurnTaker, bool> turnTakerCriteria = tt => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame;

                SelectionType selectionType = most ? SelectionType.MostCardsInPlay : SelectionType.FewestCardsInPlay;

                // Each hero is scored by counting the in-play cards it owns that pass
                // CardInPlayCriteria. For example, with ranking 1 and one target, a hero with 4
                // such cards is stored over one with 2.
                coroutine = gameController.DetermineTurnTakersWithMostOrFewest(most,
                                                                                Ranking(),
                                                                                NumberOfTargets(),
                                                                                turnTakerCriteria,
                                                                                (TurnTaker tt) => gameController.FindCardsWhere((Card c) => c.IsInPlay && c.Owner == tt && CardInPlayCriteria(c), true).Count(),
                                                                                selectionType,
                                                                                storedTurnTakers,
                                                                                cardSource,
                                                                                gameAction);
            }

            if (gameController.UseUnityCoroutines)
            {
                yield return gameController.StartCoroutine(coroutine);
            }
            else
            {
                gameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // In the card-count mode, the chosen heroes become their character cards, and any
            // character card that fails TargetCriteria is dropped. In the HP modes this list is
            // still empty and adds nothing.
            if (storedTurnTakers != null)
            {
                results.AddRange(from h in storedTurnTakers where TargetCriteria(h.CharacterCard) select h.CharacterCard);
            }

            // Results are appended rather than replacing the list's contents, so anything already
            // in storedResults is kept.
            storedResults.AddRange(results);
        }
    }
}
