/*
 * At the end of its owner's turn, the card deals 4 melee damage chosen by highest HP among targets
 * that are not environment cards. The damage runs as a Unity coroutine or is exhausted directly.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
	public class NomtiCardController : CardController
    {
        public NomtiCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }
        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Environment cards are filtered out before the HP comparison, so a high-HP
            // environment target is never picked. The 4 is the melee amount.
            IEnumerator damage = DealDamageToHighestHP(Card, 2, (Card card) => !card.IsEnvironment, 4, DamageType.Melee);
            if (UseUnityCoroutines)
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
