/*
 * When played, this card fetches RodOfAnubis from its turn taker's deck or trash. At the end of
 * its own turn it deals infernal damage to low-HP non-environment targets, with this card as the
 * source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
    public class ShamiseCardController : CardController
    {
        public ShamiseCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        private string ROD_OF_ANUBIS = "RodOfAnubis";

        public override IEnumerator Play()
        {
            // The search takes in the trash as well as the deck, so the card can still be found
            // after it has been discarded.
            IEnumerator coroutine = PlayCardFromLocations(new Location[] {TurnTaker.Deck, TurnTaker.Trash}, ROD_OF_ANUBIS, true, null, false, true);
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

        public override void AddTriggers()
        {
            this.AddEndOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(DealDamageResponse), TriggerType.DealDamage);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // The arguments follow the same order as Spike Trap's lowest-HP call, where the count
            // comes before the amount: 2 non-environment targets with the lowest HP, 2 infernal
            // damage.
            IEnumerator damage = this.DealDamageToLowestHP(Card, 2, (Card card) => !card.IsEnvironment, 2, DamageType.Infernal);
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
