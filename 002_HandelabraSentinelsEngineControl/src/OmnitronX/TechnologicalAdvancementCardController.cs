/*
 * Searches the deck for one plating or component card, then draws a card for the hero, running
 * each step through Unity or to completion inline depending on UseUnityCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class TechnologicalAdvancementCardController : CardController
	{
		public TechnologicalAdvancementCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
            // The shown count uses the same plating-or-component criteria that Play searches with,
            // counted in the deck.
            base.SpecialStringMaker.ShowNumberOfCardsAtLocation(base.TurnTaker.Deck, new LinqCardCriteria((Card c) => c.IsPlating || c.IsComponent, "plating or component", true, false), null);
		}
		public override IEnumerator Play()
		{
			IEnumerator coroutine = base.SearchForCards(base.DecisionMaker, true, false, new int?(1), 1, new LinqCardCriteria((Card c) => c.IsPlating || c.IsComponent, "plating or component", true, false), true, false, false);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
			// Runs only after the search coroutine has finished, so the draw always comes second.
			coroutine = base.DrawCard(base.HeroTurnTaker, true);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
				yield break;
			}
			base.GameController.ExhaustCoroutine(coroutine);
			yield break;
		}
	}
}
