using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	/// <summary>
	/// Character card for Nuit; the Sun symbol heals Nuit herself by 2 HP.
	/// </summary>
	public class NuitCardController : EnneadGodCharacterCardController
	{
		public NuitCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			base.AddSymbolAction(s => s == Sun, () => base.GainHP(base.Card, 2), TriggerType.GainHP, TriggerType.EnneadSunEffect);
		}

		public override void AddSideTriggers()
		{
			// While not flipped, reduce damage dealt to other villain targets by 1
			if (!this.Card.IsFlipped)
			{
				// The check against Card keeps Nuit from reducing damage to herself; only the
				// other villain targets get the 1-point reduction.
				AddSideTrigger(base.AddReduceDamageTrigger(dd => dd.Target.IsVillain && dd.Target != Card, 1));
			}
			
			base.AddSideTriggers();
		}

		// Survival ability: At the start of the villain turn, Nuit shuffles the environment trash into the environment deck.
		protected override ITrigger AddIncapacitatedTrigger()
		{
			return base.AddStartOfTurnTrigger(base.TurnTaker, this.ShuffleTrashIntoDeckWithMessageResponse, TriggerType.ShuffleTrashIntoDeck);
		}

		private IEnumerator ShuffleTrashIntoDeckWithMessageResponse(PhaseChangeAction p)
		{
			// Nuit shuffles the environment trash into the environment deck.
			IEnumerator coroutine = base.SendMessage("Nuit shuffles the environment trash into the environment deck.");

			if (base.UseUnityCoroutines) {
				yield return GameController.StartCoroutine(coroutine);
				// The environment turn taker is looked up at the moment the trigger fires, not
				// stored when the card is built.
				yield return GameController.StartCoroutine(ShuffleTrashIntoDeck(this.GameController.FindEnvironmentTurnTakerController().TurnTaker));
			} else {
				GameController.ExhaustCoroutine(coroutine);
				GameController.ExhaustCoroutine(ShuffleTrashIntoDeck(this.GameController.FindEnvironmentTurnTakerController().TurnTaker));
			}

			yield break;
		}
	}
}
