/*
 * At the end of each of its owner's turns, DealDamageResponse has this card deal 2 energy damage
 * to every card not flagged IsEnvironment. Nothing here removes the card, and Play only yields
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.RuinsOfAtlantis
{
    public class MysticalDefensesCardController : CardController
    {
        public MysticalDefensesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // At the end of its turn: Mystical Defenses deals each non-environment target 2 energy damage.
            base.AddEndOfTurnTrigger(base.TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Negating IsEnvironment selects hero and villain cards alike, with this card named as
            // the damage source.
            IEnumerator dealDamage = DealDamage(Card, c => !c.IsEnvironment, 2, DamageType.Energy);

            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(dealDamage);
            }
            else
            {
                this.GameController.ExhaustCoroutine(dealDamage);
                yield return null;
            }
        }
    }
}
