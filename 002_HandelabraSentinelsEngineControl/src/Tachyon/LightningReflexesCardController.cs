/*
 * Plays a card that asks the hero to select cards from their hand and play them, passing 2 as the
 * count. It waits for that selection either in Unity or in place.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
    public class LightningReflexesCardController : CardController
    {
        public LightningReflexesCardController(Card card, TurnTakerController turnTakerController) 
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            IEnumerator e = SelectAndPlayCardsFromHand(HeroTurnTakerController, 2, false, 0);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
            yield break;
        }
    }
}
