/*
 * A trap that damages the lowest-HP target at the start of its turn and can be disarmed at the end
 * of its turn. Disarming runs through a local wrapper around the game controller's hero-selection
 * destroy. The resulting destroy actions are collected in a list, and this card is destroyed only
 * when that list shows a card was actually destroyed. The status string lists hero equipment in
 * play, which are the cards that can pay for disarming.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
    public class SpikeTrapCardController : CardController
    {
        public SpikeTrapCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            this.SpecialStringMaker.ShowListOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsHero && c.IsEquipment, "hero equipment", true, false));
        }

        public override void AddTriggers()
        {
            //At the end of the environment turn, a player may destroy an equipment card to destroy this card.
            this.AddEndOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(DestroyEquipmentResponse), new TriggerType[] { TriggerType.DestroyCard, TriggerType.DealDamage });

            //At the start of the environment turn, this card deals 3 melee damage to the lowest HP target.
            this.AddStartOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(DealDamageResponse), TriggerType.DealDamage);
        }

        private IEnumerator DestroyEquipmentResponse(PhaseChangeAction phaseChange)
        {
            List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
            // Choosing a hero is optional, destroying is optional and auto-decide is off. Only
            // heroes with equipment in play and not under a card are offered. storedResults goes
            // in as the action result list so the check below can see the outcome.
            IEnumerator coroutine = this.SelectHeroToDestroyCard(this.DecisionMaker, (HeroTurnTakerController h) => new LinqCardCriteria((Card c) => c.Owner == h.HeroTurnTaker && c.IsEquipment, "equipment cards owned by " + h.Name, false, false), true, true, false, (TurnTaker tt) => tt.GetCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsEquipment).Count() > 0, null, storedResults);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
            }

            // If no hero was chosen or the player declined, no destroyed card is recorded and the
            // trap stays in play.
            if (this.DidDestroyCard(storedResults))
            {
                coroutine = this.DestroyCard(Card);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                }
            }

            yield break;
        }

        /// <summary>
        /// Forwards every argument unchanged to the game controller and adds this card as the card
        /// source. The two result lists are passed through so the caller can inspect them
        /// afterwards.
        /// </summary>
        protected IEnumerator SelectHeroToDestroyCard(HeroTurnTakerController hero, Func<HeroTurnTakerController, LinqCardCriteria> cardCriteria, bool optionalSelectHero = false, bool optionalDestroyCard = true, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalCriteria = null, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<DestroyCardAction> storedResultsAction = null)
        {
            IEnumerator coroutine = this.GameController.SelectHeroToDestroyCard(hero, cardCriteria, optionalSelectHero, optionalDestroyCard, allowAutoDecide, additionalCriteria, storedResultsTurnTaker, storedResultsAction, this.GetCardSource());
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
            }

            yield break;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // The criterion admits any target, hero or not, as long as it has the lowest HP.
            IEnumerator damage = this.DealDamageToLowestHP(Card, 1, (Card card) => card.IsTarget, 3, DamageType.Melee);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(damage);
            }
            else
            {
                this.GameController.ExhaustCoroutine(damage);
            }
            yield break;
        }
    }
}
