/*
 * Playing this one-shot card lets the player choose one target, and the character card deals it 5
 * lightning damage.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
    public class LightningSlashCardController : CardController
    {
        public LightningSlashCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator action = SelectTargetAndDealDamage(CharacterCard, 5, DamageType.Lightning);
            // In Unity mode the damage runs as a coroutine. Otherwise it is exhausted at once and
            // a single null is yielded.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(action);
            }
            else
            {
                GameController.ExhaustCoroutine(action);
                yield return null;
            }
        }
    }
}
