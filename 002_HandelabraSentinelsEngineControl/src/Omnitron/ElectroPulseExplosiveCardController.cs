/*
 * At the start of its owner's turn, this card deals lightning damage to every hero target. The
 * amount equals its own current hit points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class ElectroPulseExplosiveCardController : CardController
    {
        public ElectroPulseExplosiveCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            this.AddStartOfTurnTrigger(this.TurnTaker, this.DealDamageResponse, TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // The lambda ignores its argument and reads this card's hit points, so each target
            // gets the same amount. With 4 HP left, each hero target takes 4.
            Func<Card, int?> X = (Card card) => Card.HitPoints.Value;
            // Targets must be both IsHero and IsTarget, so hero cards that are not targets are
            // skipped.
            IEnumerator dealDamageE = base.DealDamage(this.Card, (Card card) => card.IsHero && card.IsTarget, X, DamageType.Lightning, false, false);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageE);
            } else
            {
                base.GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
        }
    }
}
