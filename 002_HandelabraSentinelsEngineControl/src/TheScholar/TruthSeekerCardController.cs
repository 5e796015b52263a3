/*
 * Carries out a power: the character card deals 2 melee damage to one selected target, and then
 * this hero draws one card. The damage step finishes before the draw starts.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
    public class TruthSeekerCardController : CardController
    {
		public TruthSeekerCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override IEnumerator UsePower(int index = 0)
        {
            //"{TheScholar} deals 1 target 2 melee damage and draws a card."
            IEnumerator coroutine = base.SelectTargetAndDealDamage(base.CharacterCard, 2, DamageType.Melee);
            // Creating the draw coroutine here does not run it. The Start or Exhaust calls below
            // put it after the damage step.
            IEnumerator coroutine2 = base.DrawCard(base.HeroTurnTaker);
            if (base.UseUnityCoroutines)
            {
                // Play the coroutine
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                // Exhaust the coroutine and return null
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
                // In the non-Unity path, both steps are exhausted synchronously, and then one null
                // is yielded so the iterator still produces a step.
                yield return null;
            }
            yield break;
        }
    }
}
