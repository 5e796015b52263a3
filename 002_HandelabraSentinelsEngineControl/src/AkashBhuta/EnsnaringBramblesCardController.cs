/*
 * At the end of this turn taker's turn, the hero target with the lowest hit points is barred from
 * dealing damage until the start of this turn taker's next turn. When this card is destroyed, the
 * character card deals itself 9 energy damage.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
    public class EnsnaringBramblesCardController : CardController
    {
        public EnsnaringBramblesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.SelectTargetResponse), TriggerType.Other);
            base.AddWhenDestroyedTrigger((DestroyCardAction p) => this.DealDamage(this.CharacterCard, this.CharacterCard, 9, DamageType.Energy, false), TriggerType.DealDamage);
        }

        private IEnumerator SelectTargetResponse(PhaseChangeAction phaseChange)
        {
            List<Card> storedResults = new List<Card>();
            // Asks for one target, the hero target with the lowest HP, and stores it in
            // storedResults.
            IEnumerator e = base.FindTargetWithLowestHitPoints(1, (Card c) => c.IsHero, storedResults, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
            // If no hero target is found, no effect is added.
            if (base.DidFindCard(storedResults))
            {
                Card cardLowest = storedResults.First<Card>();
                CannotDealDamageStatusEffect effect = new CannotDealDamageStatusEffect();
                // Limits the effect to damage dealt by that one card.
                effect.SourceCriteria.IsSpecificCard = cardLowest;
                effect.UntilStartOfNextTurn(base.TurnTaker);
                // Ties the effect's expiry to the chosen card as well as to the start of the next
                // turn.
                effect.TargetRemovedExpiryCriteria.Card = cardLowest;
                IEnumerator applyE = this.AddStatusEffect(effect, true);
                // Same coroutine pattern as above: yielded under Unity, otherwise run to
                // completion.
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(applyE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(applyE);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
