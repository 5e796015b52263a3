/*
 * Gives this song a perform effect: this hero's controller selects one ongoing or environment card
 * and destroys it.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller.TheArgentAdept;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
    public class SarabandeOfDestructionCardController : SongCardController
    {

        public SarabandeOfDestructionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator ActivatePerform()
        {
            IEnumerator routine = base.SelectAndDestroyCard(base.HeroTurnTakerController, new LinqCardCriteria((card) => card.IsOngoing || card.IsEnvironment, "ongoing or equipment"), false, null);
            // Under Unity the routine runs as an engine coroutine; otherwise ExhaustCoroutine runs
            // it here, and one null is yielded so the method still produces a step.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(routine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(routine);
                yield return null;
            }
            yield break;
        }
    }
}
