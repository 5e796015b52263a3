/*
 * Brings Anubis into play when this card is played. At the end of its own turn, Anubis damages
 * targets if it is present, and this card is then destroyed either way. GetAnubis finds Anubis by
 * identifier among cards that are in play and not under another card. The damage step therefore
 * depends on Anubis having arrived through Play or some other route.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
    public class JudgementOfAnubisCardController : CardController
    {
        public JudgementOfAnubisCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        private string ANUBIS = "Anubis";

        public override IEnumerator Play()
        {
            // Searches this turn taker's deck and trash for the card with identifier Anubis, the
            // same value held in the ANUBIS field.
            IEnumerator coroutine = PlayCardFromLocations(new Location[] {TurnTaker.Deck, TurnTaker.Trash}, "Anubis", true, null, false, true);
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
            if (GetAnubis() != null)
            {
                // Anubis is the damage source, and the criterion admits every card that is a
                // target, with 2 infernal damage.
                IEnumerator dealDamage = this.DealDamage(GetAnubis(), (Card card) => card.IsTarget, 2, DamageType.Infernal);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(dealDamage);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(dealDamage);
                }
            }
            // The destroy call sits outside the null check, so this card leaves play at its turn's
            // end even when Anubis is absent.
            IEnumerator destroy = this.DestroyCard(Card);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(destroy);
            }
            else
            {
                this.GameController.ExhaustCoroutine(destroy);
            }
            yield break;
        }

        private Card GetAnubis()
        {
            return this.GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.Identifier == ANUBIS).FirstOrDefault();
        }
    }
}
