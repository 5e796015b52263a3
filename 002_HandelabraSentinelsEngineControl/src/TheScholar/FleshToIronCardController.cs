/*
 * While in play, damage dealt to this hero's character card is reduced by 2. The card has an
 * upkeep: at the start of each of its owner's turns, the player may discard a card, and if the
 * stored decisions show no discard, the card destroys itself.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class FleshToIronCardController : CardController
	{
		public FleshToIronCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, DiscardOrDestroyResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
            // Only damage aimed at the character card is reduced, for example 5 becomes 3. Other
            // hero targets take full damage.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == CharacterCard, 2);
        }

        /// <summary>
        /// storedResults collects the optional discard decision. DidDiscardCards then checks those
        /// results, and a declined or impossible discard triggers self-destruction.
        /// </summary>
        private IEnumerator DiscardOrDestroyResponse(PhaseChangeAction phaseChange)
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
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
