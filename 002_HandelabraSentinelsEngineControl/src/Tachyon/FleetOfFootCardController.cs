/*
 * Plays as a one-shot. Each player draws one card through the engine helper, and then this card's
 * hero may play one card from hand. The draws finish before the play is offered, so a card drawn
 * here can be the one that gets played.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
	public class FleetOfFootCardController : CardController
	{
		public FleetOfFootCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override IEnumerator Play()
		{
            /* Each player draws a card. */
            IEnumerator drawCardsE = EachPlayerDrawsACard();
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(drawCardsE);
            }
            else
            {
                GameController.ExhaustCoroutine(drawCardsE);
                yield return null;
            }

            /* You may play a card from your hand.*/
            IEnumerator playE = SelectAndPlayCardFromHand(HeroTurnTakerController);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(playE);
            }
            else
            {
                GameController.ExhaustCoroutine(playE);
                yield return null;
            }
		}
	}
}
