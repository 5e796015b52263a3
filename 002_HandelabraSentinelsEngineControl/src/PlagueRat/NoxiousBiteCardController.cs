/*
 * Card effect that makes the villain character card deal H toxic damage to the hero target with
 * the lowest HP. It then plays a card matching "Infection" from the villain's deck and finally
 * shuffles that deck. Each step runs to completion before the next begins.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
    public class NoxiousBiteCardController : CardController
    {
        public NoxiousBiteCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator lowestDamage = DealDamageToLowestHP(this.CharacterCard, 1, (Card c) => c.IsHero, H, DamageType.Toxic);
            // Under Unity the step is yielded to the game controller as a coroutine. Otherwise
            // ExhaustCoroutine drains it synchronously, so the damage has resolved before the card
            // play is built.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(lowestDamage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(lowestDamage);
                yield return null;
            }

            IEnumerator playCardCoroutine = this.PlayCardFromLocation(this.TurnTaker.Deck, "Infection", true, null, false, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(playCardCoroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(playCardCoroutine);
            }

            // The shuffle runs only after the play step has finished, whichever coroutine mode is
            // used.
            this.ShuffleDeck(this.TurnTaker);
        }
    }
}
