using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.RookCity
{
    /// <summary>
    /// Subclasses pick the deck by assigning TurnTakerControllerDeckToManipulate before calling
    /// base.AddTriggers.
    /// </summary>
    public abstract class GoodGuyCardController : CardController
    {
        protected TurnTakerController TurnTakerControllerDeckToManipulate;

        // keep track of which deck this card should manipulate
        public GoodGuyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Immunity covers hero sources only; the villain damage dealt at end of turn can still
        /// land on this card.
        /// </summary>
        public override void AddTriggers()
        {
            // this card is immune to damage from heroes
            base.AddImmuneToDamageTrigger((DealDamageAction dd) => dd.Target == Card && dd.DamageSource.IsHero);

            // at the end of the turn, reveal the top two cards of the deck, put one on the top and one on the bottom, clean up, then deal damage
            base.AddEndOfTurnTrigger(TurnTaker, this.ManipulateDeckAndTakeDamage, new TriggerType[] { TriggerType.MoveCard, TriggerType.DealDamage });
        }

        // take damage of some sort
        private IEnumerator ManipulateDeckAndTakeDamage(PhaseChangeAction action)
        {
            IEnumerator coroutine = RevealTwoCardsFromTopOfDeck_PutOnTopAndOnBottom(DecisionMaker, TurnTakerControllerDeckToManipulate.TurnTaker);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Cards the reveal left in Revealed go back to the same deck before any damage is
            // dealt.
            IEnumerator cleanup = CleanupRevealedCards(TurnTakerControllerDeckToManipulate.TurnTaker.Revealed, TurnTakerControllerDeckToManipulate.TurnTaker.Deck, false, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(cleanup);
            }
            else
            {
                GameController.ExhaustCoroutine(cleanup);
                yield return null;
            }

            // find the hero character targets with the lowest hp
            int lowestHP = this.GameController.FindTargetsInPlay().Where((Card c) => c.IsHero && c.IsCharacter && c.HitPoints != null).Select(c => (int)c.HitPoints).Min();
            // Deferred query: it is evaluated when Contains runs below, comparing current HP with
            // lowestHP as computed above. Ties keep every hero at that value.
            IEnumerable<Card> lowestHPHeroes = this.GameController.FindTargetsInPlay().Where((Card c) => {if (c.IsHero && c.IsCharacter && c.HitPoints != null)
                                                                                                    return ((int)c.HitPoints == lowestHP);
                                                                                                return false;});

            // the villain character with the highest HP deals this card or a lowest hp hero H melee damage
            List<Card> storedResults = new List<Card>();
            coroutine = FindTargetWithHighestHitPoints(1, (Card c) => c.IsVillain && c.IsCharacter, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            Card villain = storedResults.FirstOrDefault();
            // With no villain character found, the turn ends after the deck step and no damage is
            // dealt.
            if (villain != null)
            {
                // The villain chooses between this card and the tied lowest-HP heroes; damage
                // equals H, so H = 3 deals 3.
                coroutine = this.SelectTargetAndDealDamage(villain, (int)this.H, DamageType.Melee, false, false, (Card c) => c == Card || lowestHPHeroes.Contains(c));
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

            yield break;
        }
    }
}
