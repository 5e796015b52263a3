/*
 * At the end of its owner's turn, this card deals melee damage to the lowest-HP non-environment
 * target, scaled by how many copies of it are in play. Playing it does nothing extra.
 */
using System;
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.InsulaPrimalis
{
    public class VelociraptorPackCardController : CardController
    {
        public VelociraptorPackCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }
        public override void AddTriggers()
        {
            base.AddEndOfTurnTrigger(TurnTaker, AttackResponse, TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield break;
        }

        private IEnumerator AttackResponse(PhaseChangeAction phaseChange)
        {
            // X is twice the number of cards with this identifier that are in play and not under
            // another card, this one included. With three such copies, X is 6, and each copy's
            // trigger deals 6.
            int X = 2 * this.GameController.FindCardsWhere((Card c) => c.Identifier == Card.Identifier && c.IsInPlayAndNotUnderCard).Count();
            IEnumerator damage = this.DealDamageToLowestHP(this.Card, 1, (Card c) => !c.IsEnvironment, X, DamageType.Melee);
            if (this.UseUnityCoroutines)
            {

                yield return this.GameController.StartCoroutine(damage);
            }
            else
            {
                this.GameController.ExhaustCoroutine(damage);
            }


        }

    }
}
