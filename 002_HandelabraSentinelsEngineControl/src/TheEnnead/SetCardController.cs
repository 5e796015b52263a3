using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class SetCardController : EnneadGodCharacterCardController
	{
		public SetCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// The null argument stands in for the PhaseChangeAction, since no phase change
			// triggers a symbol action.
			base.AddSymbolAction(s => s == Sun, () => this.PlayTheTopCardOfTheVillainDeckWithMessageResponse(null), TriggerType.PlayCard, TriggerType.EnneadSunEffect);
			base.AddSymbolAction(s => s == Elements, () => base.DealDamage(base.Card, c => c.IsHero, 1, DamageType.Lightning), TriggerType.DealDamage, TriggerType.EnneadElementsEffect);
		}

		// At the start of the villain turn, Set plays the top card of each deck in turn order, starting with the villain deck.
		protected override ITrigger AddIncapacitatedTrigger()
		{
			return base.AddStartOfTurnTrigger(base.TurnTaker, this.PlayTopCardOfEachDeckInTurnOrderResponse, TriggerType.PlayCard);
		}

		private IEnumerator PlayTopCardOfEachDeckInTurnOrderResponse(PhaseChangeAction p)
		{
			// Set plays the top card of each deck in turn order, starting with the villain deck.
			IEnumerator coroutine = base.SendMessage("Set plays the top card of each deck in turn order, starting with the villain deck.");

			if (base.UseUnityCoroutines) {
				yield return GameController.StartCoroutine(coroutine);
				// Incapacitated or out-of-game heroes are skipped, while villain and environment
				// decks always play; the play starts from this TurnTaker, the villain.
				yield return GameController.StartCoroutine(PlayTopCardOfEachDeckInTurnOrder(this.TurnTakerController, (TurnTakerController ttc) => !ttc.IsHero || !ttc.ToHero().IsIncapacitatedOrOutOfGame, TurnTaker));
			} else {
				GameController.ExhaustCoroutine(coroutine);
				GameController.ExhaustCoroutine(PlayTopCardOfEachDeckInTurnOrder(this.TurnTakerController, (TurnTakerController ttc) => !ttc.IsHero || !ttc.ToHero().IsIncapacitatedOrOutOfGame, TurnTaker));
			}

			yield break;
		}
	}
}
