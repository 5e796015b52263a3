/*
 * Gives its turn taker one additional use in the use-power phase. AddTriggers registers a trigger
 * for it, and Play also calls AddAdditionalPhaseActionPlay with the same phase and amount.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class TheLegacyRingCardController : CardController
    {
        public TheLegacyRingCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }
        public override void AddTriggers()
        {
            AddAdditionalPhaseActionTrigger(TurnTaker, Phase.UsePower, 1);
        }

        public override IEnumerator Play()
        {
            IEnumerator increasePowerE = AddAdditionalPhaseActionPlay(Phase.UsePower, 1);
            // UseUnityCoroutines chooses between yielding through StartCoroutine and running the
            // enumerator to completion with ExhaustCoroutine, and the result is the same either
            // way.
            if (this.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(increasePowerE);
            }
            else
            {
                GameController.ExhaustCoroutine(increasePowerE);
            }
        }
    }
}
