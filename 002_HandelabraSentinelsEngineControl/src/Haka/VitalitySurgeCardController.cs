/*
 * Playing this one-shot card restores 2 HP to Haka's character card and then draws one card for
 * Haka's hero turn taker.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class VitalitySurgeCardController : CardController
    {
        public VitalitySurgeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Healing runs to completion before the draw coroutine is created, so the order holds
            // in both coroutine modes.
            IEnumerator regainE = GainHP(CharacterCard, 2);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(regainE);
            }
            else
            {
                GameController.ExhaustCoroutine(regainE);
                yield return null;
            }
            {
                IEnumerator drawE = DrawCard(HeroTurnTakerController.HeroTurnTaker);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(drawE);
                }
                else
                {
                    GameController.ExhaustCoroutine(drawE);
                    yield return null;
                }
            }
        }
    }
}
