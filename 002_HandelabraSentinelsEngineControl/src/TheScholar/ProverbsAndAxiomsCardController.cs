/*
 * Plays a card effect in two stages. First every player draws a card. Then each hero that is not
 * incapacitated or out of game picks one of two functions: its character card regains 2 HP, or it
 * takes 3 psychic damage from itself and then chooses a power to use. Each stage runs to
 * completion, through Unity or by exhausting its coroutine, before the next one is built.
 * DealDamageAndUsePowerResponse carries out the second option.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
    public class ProverbsAndAxiomsCardController : CardController
    {
		public ProverbsAndAxiomsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override IEnumerator Play()
        {
            // "Each player draws a card.",
            IEnumerator coroutine = EachPlayerDrawsACard();
            // The draws finish before any hero's choice is offered. In the non-Unity branch
            // nothing is yielded here, so the method goes straight on to the choice.
            if (base.UseUnityCoroutines)
            {
                // Play the coroutine
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                // Exhaust the coroutine and return null
                base.GameController.ExhaustCoroutine(coroutine);
            }

            // "Each hero may choose one of the following"
            coroutine = EachPlayerSelectsFunction(
                (HeroTurnTakerController h) => { return !h.IsIncapacitatedOrOutOfGame; },
                (HeroTurnTakerController httc) => new Function[]
                {
                        // "regain 2 HP", 
                        new Function(httc, "Regain 2 HP", SelectionType.GainHP,
                            () => GainHP(httc.CharacterCard, 2)),

                        // "be dealt 3 psychic damage, then use a power."
                        new Function(httc, "Deal self 3 psychic damage and use a power", SelectionType.UsePower, 
                            () => DealDamageAndUsePowerResponse(httc))
                });

            if (base.UseUnityCoroutines)
            {
                // Play the coroutine
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                // Exhaust the coroutine and return null
                base.GameController.ExhaustCoroutine(coroutine);
                // In the non-Unity path this is the only value the method yields, and it comes
                // after both stages have been exhausted.
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// Deals the hero's character card 3 psychic damage from itself, then lets that same hero
        /// select a power to use. Both coroutines are created first, and the calls below run them
        /// in that order.
        /// </summary>
        IEnumerator DealDamageAndUsePowerResponse(HeroTurnTakerController hero)
        {
            IEnumerator coroutine = DealDamage(
                hero.CharacterCard, 
                hero.CharacterCard, 
                3, 
                DamageType.Psychic, 
                false,
                false);
            IEnumerator coroutine2 = base.SelectAndUsePower(hero);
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
                yield return null;
            }
            yield break;
        }
    }
}
