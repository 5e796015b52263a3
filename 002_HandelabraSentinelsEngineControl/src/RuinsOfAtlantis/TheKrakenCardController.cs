/*
 * At each end of its owner's turn, DealDamageResponse uses DealDamageToLowestHP to have this card
 * deal 5 melee damage to one card: the lowest-HP card among those not flagged IsEnvironment. Play
 * adds no effect of its own.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.RuinsOfAtlantis
{
    public class TheKrakenCardController : CardController
    {
        public TheKrakenCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // At the end of its turn: The Kraken deals the 1 non-environment target with the lowest HP 5 melee damage.
            base.AddEndOfTurnTrigger(base.TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Example: with non-environment targets at 4, 9 and 12 HP, only the 4 HP one takes the
            // 5 damage.
            IEnumerator damage = DealDamageToLowestHP(Card, 1, c => !c.IsEnvironment, 5, DamageType.Melee);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damage);
                yield return null;
            }
        }
    }
}
