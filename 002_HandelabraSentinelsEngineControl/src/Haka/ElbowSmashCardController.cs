/*
 * Playing this one-shot card lets the player pick one target, and Haka's character card deals that
 * target 3 melee damage.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class ElbowSmashCardController : CardController
    {
        public ElbowSmashCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator dealDamageE = SelectTargetAndDealDamage(CharacterCard, 3, DamageType.Melee);
            // In Unity mode the engine steps the damage over frames. Otherwise it runs to
            // completion at once and a single null is yielded.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
        }
    }
}
