using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class TefnutCardController : EnneadGodCharacterCardController
	{
		public TefnutCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// Hits 1 hero target, the one with the lowest HP, for 2 melee damage.
			base.AddSymbolAction(s => s == Elements, () => base.DealDamageToLowestHP(base.Card, 1, c => c.IsHero, 2, DamageType.Melee, numberOfTargets: 1), TriggerType.DealDamage, TriggerType.EnneadElementsEffect);
		}

		// Survival ability: At the start of the villain turn, each player discards a card.
		protected override ITrigger AddIncapacitatedTrigger()
		{
			// Tefnut causes each player to discard 1 card.
			return base.AddStartOfTurnTrigger(base.TurnTaker, this.EachPlayerDiscardsCardsResponse, TriggerType.DiscardCard);
		}

		private IEnumerator EachPlayerDiscardsCardsResponse(PhaseChangeAction p)
		{
			// Tefnut causes each player to discard 1 card.
			IEnumerator coroutine = base.SendMessage("Tefnut causes each player to discard 1 card.");

			if (base.UseUnityCoroutines) {
				yield return GameController.StartCoroutine(coroutine);
				// Each player must discard exactly 1 card, since minimum and maximum are both 1.
				yield return GameController.StartCoroutine(base.EachPlayerDiscardsCards(1, 1));
			} else {
				GameController.ExhaustCoroutine(coroutine);
				GameController.ExhaustCoroutine(base.EachPlayerDiscardsCards(1, 1));
			}

			yield break;
		}
	}
}
