/*
 * At the start of its owner's turn, this card deals melee damage through the engine's highest-HP
 * helper, with itself as the source. Playing it does nothing beyond registering that trigger.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Megalopolis
{
    public class PlummetingMonorailCardController : CardController
    {
        public PlummetingMonorailCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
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
            IEnumerator e;
                e = base.DealDamageToHighestHP(this.Card, 1, null, 5, DamageType.Melee, false, false, null, 2);

            // Both branches drive the same damage enumerator. Under Unity coroutines the game
            // controller starts it and this response waits on it; otherwise it goes to
            // ExhaustCoroutine and one null is yielded afterward.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            } else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }
    }
}
