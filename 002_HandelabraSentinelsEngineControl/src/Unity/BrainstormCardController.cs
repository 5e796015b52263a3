/*
 * Playing this one-shot draws the hero two cards and then has the hero's character card deal
 * lightning damage to selected targets. Both steps run in order through the same coroutine
 * pattern.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class BrainstormCardController : CardController
    {
        public BrainstormCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator coroutine = this.DrawCards(this.HeroTurnTakerController, 2);

            // The character card is the source of 1 lightning damage to 3 selected targets. It
            // runs only after the two cards are drawn.
            IEnumerator coroutine2 = this.SelectTargetsAndDealDamage(this.CharacterCard, 1, DamageType.Lightning, 3, false, 0, false, false, false, null, null, null, null, null, false, null);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }
            yield break;
        }
    }
}
