/*
 * Gives its turn taker one additional card play in the play-card phase. AddTriggers registers a
 * trigger for it, and Play also calls AddAdditionalPhaseActionPlay with the same phase and amount.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
    public class HUDGogglesCardController : CardController
    {
        public HUDGogglesCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }
        public override void AddTriggers()
        {
            AddAdditionalPhaseActionTrigger(TurnTaker, Phase.PlayCard, 1);
        }

        public override IEnumerator Play()
        {
            IEnumerator additionalPlayE = AddAdditionalPhaseActionPlay(Phase.PlayCard, 1);
            // Uses the same Unity-or-exhaust coroutine dispatch as the other card controllers
            // here.
            if (this.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(additionalPlayE);
            }
            else
            {
                GameController.ExhaustCoroutine(additionalPlayE);
            }
        }
    }
}
