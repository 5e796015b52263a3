/*
 * At the start of the environment's turn, this card destroys every other in-play card that is not
 * a character or a relic, then destroys itself. Each step is either started through the game
 * controller under Unity or run to completion by ExhaustCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
	public class ApocalypseCardController : CardController
	{
        public ApocalypseCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override void AddTriggers()
        {
            // The environment turn taker is looked up when the triggers are registered, and the
            // start-of-turn trigger is bound to it.
            TurnTakerController env = base.GameController.FindEnvironmentTurnTakerController();
            base.AddStartOfTurnTrigger(env.TurnTaker, this.DestroyAllTheThingsResponse, TriggerType.DestroyCard);
        }

        private IEnumerator DestroyAllTheThingsResponse(PhaseChangeAction phaseChange)
        {
            IEnumerator destroyE = DestroyCards(base.DecisionMaker, delegate (Card card)
            {
                return card.IsInPlay && card != Card && !card.IsCharacter && !card.IsRelic;
            });
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
            // The predicate above excludes Card, so this later step is what removes the card, and
            // it runs only after the mass destruction has finished.
            destroyE = DestroyCard(Card);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
        }
    }
}
