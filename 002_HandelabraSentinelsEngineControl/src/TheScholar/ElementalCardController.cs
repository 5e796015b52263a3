/*
 * A base card that stays in play only if its owner pays for it. At the start of the owner's turn,
 * the player may discard a card, and if the stored decisions show no discard, the card destroys
 * itself. Subclasses extend AddTriggers, and the Mortal Form to Energy card calls this version
 * first.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class ElementalCardController : CardController
	{
		public ElementalCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, DiscardOrDestroyResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
        }

        private IEnumerator DiscardOrDestroyResponse(PhaseChangeAction phaseChange)
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // The discard is optional, and storedResults captures the selection so that the next
            // step can tell whether a card was actually discarded.
            IEnumerator coroutine = SelectAndDiscardCard(HeroTurnTakerController, true, null, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Declining the discard, or having no card to discard, fails this check and leads to
            // self-destruction.
            if (!base.DidDiscardCards(storedResults, 1))
            {
                coroutine = this.DestroyCard(this.Card);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
