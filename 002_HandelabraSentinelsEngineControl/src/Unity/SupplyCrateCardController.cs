/*
 * Draws a card for the hero when played, and at the start of its owner's turn destroys itself,
 * drawing two cards as part of that destruction. The start-of-turn response registers
 * Draw2CardsResponse as a before-destroy action, runs the destroy, then removes that action so it
 * belongs only to this one destruction.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class SupplyCrateCardController : CardController
    {
        public SupplyCrateCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            IEnumerator draw = base.DrawCard(HeroTurnTaker);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(draw);
            }
            else
            {
                GameController.ExhaustCoroutine(draw);
                yield return null;
            }

            yield return null;
        }

        public override void AddTriggers()
        {
            base.AddStartOfTurnTrigger(TurnTaker, DestroyToDrawResponse, new TriggerType[] { TriggerType.DestroyCard, TriggerType.DrawCard });
        }

        private IEnumerator DestroyToDrawResponse(PhaseChangeAction phase)
        {
            // Registering before calling DestroyCard lets the two-card draw run as part of the
            // destroy. The returned handle is kept so exactly this action can be removed
            // afterwards.
            var action = AddBeforeDestroyAction(Draw2CardsResponse);
            IEnumerator destroy = base.DestroyCard(Card, true);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(destroy);
            }
            else
            {
                GameController.ExhaustCoroutine(destroy);
                yield return null;
            }

            // Without this removal the draw would stay registered on the card after the
            // destruction has finished.
            RemoveDestroyAction(BeforeOrAfter.Before, action);

            yield break;
        }

        private IEnumerator Draw2CardsResponse()
        {
            IEnumerator drawCards = DrawCards(this.HeroTurnTakerController, 2);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(drawCards);
            }
            else
            {
                GameController.ExhaustCoroutine(drawCards);
                yield return null;
            }
        }
    }
}
