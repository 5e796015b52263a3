/*
 * At the end of its owner's turn, deals energy damage to hero cards through the highest-HP helper.
 * The amount equals this card's own hit points.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class S84AutomatonDroneCardController : CardController
    {
        public S84AutomatonDroneCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            base.AddEndOfTurnTrigger(this.TurnTaker, this.DealDamageResponse, TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            IEnumerator damage;

                // Card.HitPoints.Value is read once, when the response runs, so damage taken
                // earlier lowers it: at 3 HP the amount passed is 3. The c.IsHero criterion limits
                // the candidates to hero cards.
                damage = base.DealDamageToHighestHP(this.Card, 1, (Card c) => c.IsHero, Card.HitPoints.Value, DamageType.Energy, false, false, null, 1);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
            } else
            {
                base.GameController.ExhaustCoroutine(damage);
                yield return null;
            }
        }
    }
}
