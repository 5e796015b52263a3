/*
 * A hero destroys H hero ongoing cards, then the environment deck discards one card from its top
 * for each card actually destroyed. storedResults carries that count from the first step to the
 * second.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
    public class EarthsSacrificeCardController : CardController
    {
        public EarthsSacrificeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
            IEnumerator destroyE = this.SelectAndDestroyCards(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsHero && c.IsOngoing, "hero ongoing", true, false), H, false, null, null, storedResults);
            // With Unity coroutines the step is yielded through the game controller; otherwise it
            // runs to completion at once, so the destroy finishes before the count is read.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }

            // Two destroyed cards discard two; none destroyed discards none.
            IEnumerator discardE = this.DiscardCardsFromTopOfDeck(base.GameController.FindEnvironmentTurnTakerController(), base.GetNumberOfCardsDestroyed(storedResults), false, null, false, null);
            if(base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(discardE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(discardE);
                yield return null;
            }
            yield break;
        }
    }
}
