/*
 * Card effect for Grappling Hook: when it is played, this hero's controller picks one ongoing or
 * environment card and destroys it, then the hero draws one card. Both steps run as coroutines,
 * either started through the game controller in Unity mode or exhausted right away otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;


namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class GrapplingHookCardController : CardController
    {
        //==============================================================
        // Destroy an ongoing or environment card. Draw a card.
        //==============================================================
        public GrapplingHookCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Destroy an ongoing or environment card.
            var destroySummary = default(IEnumerator);
            // The lambda accepts a card if it is ongoing or environment, and the choice is made
            // through this hero's own controller.
            destroySummary = SelectAndDestroyCard(HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsOngoing || c.IsEnvironment, "ongoing or environment", true, false), false, storedResultsAction: null);
            // Draw a card.
            var drawSummary = default(IEnumerator);
            drawSummary = DrawCard(null, true);
            if (UseUnityCoroutines)
            {
                // Yielding each started coroutine in turn lets the destruction finish before the
                // draw begins.
                yield return this.GameController.StartCoroutine(destroySummary);
                yield return this.GameController.StartCoroutine(drawSummary);
            }
            else
            {
                this.GameController.ExhaustCoroutine(destroySummary);
                this.GameController.ExhaustCoroutine(drawSummary);
                yield return null;
            }
        }
    }
}
