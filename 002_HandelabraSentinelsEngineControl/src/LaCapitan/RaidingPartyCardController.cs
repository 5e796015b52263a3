/*
 * Playing this card runs two selections by the decision maker in a fixed order. First three crew
 * cards are destroyed, then two hero ongoing or equipment cards.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
	public class RaidingPartyCardController : CardController
	{
		public RaidingPartyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }

        public override IEnumerator Play()
        {
            // Both coroutines are created here, but the crew destruction is driven to its end
            // before the hero destruction starts. This means the second choice is made on the
            // board the first one left.
            IEnumerator coroutine = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((Card c) => c.IsCrew, "crew"), 3);
            IEnumerator coroutine2 = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment"), 2);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
            }
            yield break;
        }
	}
}
