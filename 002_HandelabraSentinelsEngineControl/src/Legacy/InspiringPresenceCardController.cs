/*
 * While its triggers are active, damage from any hero source is raised by 1. When played, it
 * passes DecisionMaker, a hero-card filter and an amount of 1 to GainHP.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class InspiringPresenceCardController : CardController
    {

        public InspiringPresenceCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource.IsHero, 1);
        }

        public override IEnumerator Play()
        {
            IEnumerator gainHpE = GainHP(DecisionMaker, (Card card) => card.IsHero, 1);
            // Under Unity the GainHP coroutine is awaited. Otherwise it is exhausted at once,
            // before Play yields.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(gainHpE);
            }
            else
            {
                GameController.ExhaustCoroutine(gainHpE);
                yield return null;
            }
        }
    }
}
