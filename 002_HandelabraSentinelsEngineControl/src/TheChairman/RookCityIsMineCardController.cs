/*
 * One-shot card effect that plays the top 2 cards of the environment deck when this card is
 * played. The environment's turn taker controller is found through the game controller at play
 * time. No state is kept between plays.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.PlagueRat;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
    public class RookCityIsMineCardController : ChairmanOperativeCardController
    {
        public RookCityIsMineCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            //Play the top 2 cards of the environment deck
            IEnumerator coroutine = base.PlayTopCardOfDeck(base.GameController.FindEnvironmentTurnTakerController(), false, 2);
            // UseUnityCoroutines chooses between yielding to Unity's scheduler and running the
            // coroutine to completion right here.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
        }
    }
}
