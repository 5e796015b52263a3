/*
 * Nephthys's villain character card sets up two symbol actions and a trigger that fires at the
 * start of each villain turn while incapacitated. Elements makes Nephthys deal hero targets 1 fire
 * damage. Ankh and the trigger both make villain targets regain 1 HP, and the trigger announces
 * this first.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class NephthysCardController : EnneadGodCharacterCardController
	{
		public NephthysCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// The predicate picks targets by IsHero, so every hero target is hit, not only
			// character cards.
			base.AddSymbolAction(s => s == Elements, () => base.DealDamage(base.Card, c => c.IsHero, 1, DamageType.Fire), TriggerType.DealDamage, TriggerType.EnneadElementsEffect);
			base.AddSymbolAction(s => s == Ankh, () => base.GainHP(base.DecisionMaker, c => c.IsVillain, 1), TriggerType.GainHP, TriggerType.EnneadAnhkEffect);
		}

		// Survival ability: At the start of the villain turn, Nephthys causes each villain target to regain 1HP.
		protected override ITrigger AddIncapacitatedTrigger()
		{
			return base.AddStartOfTurnTrigger(base.TurnTaker, this.GainHPResponse, TriggerType.GainHP);
		}

		private IEnumerator GainHPResponse(PhaseChangeAction p)
		{
			// Nephthys causes each villain target to regain 1 HP.
			IEnumerator coroutine = base.SendMessage("Nephthys causes each villain target to regain 1 HP.");

			// The message is sent before any HP is gained, whichever way the coroutines run.
			if (base.UseUnityCoroutines) {
				yield return GameController.StartCoroutine(coroutine);
				yield return GameController.StartCoroutine(base.GainHP(base.DecisionMaker, c => c.IsVillain, 1));
			} else {
				GameController.ExhaustCoroutine(coroutine);
				GameController.ExhaustCoroutine(base.GainHP(base.DecisionMaker, c => c.IsVillain, 1));
			}

			yield break;
		}
	}
}
