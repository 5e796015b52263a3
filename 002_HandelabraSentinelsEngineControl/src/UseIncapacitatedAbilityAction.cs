/*
 * Uses one of a hero's incapacitated abilities as a game action. It logs the use, runs the
 * character card controller's UseIncapacitatedAbility coroutine for the ability's index, and
 * afterwards records the use in the game journal against the character card.
 */
using System.Collections;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	/// <summary>
	/// EventController class for the use incap ability action.
	/// </summary>
	public class UseIncapacitatedAbilityAction : GameAction
	{
		public IncapacitatedAbility Ability {get; set;}

		public UseIncapacitatedAbilityAction (GameController gameController, IncapacitatedAbility ability) : base (gameController)
		{
			this.Ability = ability;
		}

		/// <summary>
		/// Sets the same fields as the other constructor plus CardSource, but calls the base
		/// constructor directly.
		/// </summary>
		public UseIncapacitatedAbilityAction(CardSource cardSource, IncapacitatedAbility ability)
			: base(cardSource.GameController)
		{
			this.CardSource = cardSource;
			this.Ability = ability;
		}

		/// <summary>
		/// Action execution.
		/// </summary>
		protected override IEnumerator DoActionOnSuccess ()
		{
			Log.Debug (LogName.ResolvedAction, this.Ability.HeroTurnTakerController.Name + " uses the incapacitated ability \"" + this.Ability.Description +"\"");

			IEnumerator coroutine = this.Ability.HeroTurnTakerController.CharacterCardController.UseIncapacitatedAbility(this.Ability.AbilityIndex);
			if (base.UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine(coroutine);
			} else {
				base.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
			// The use is recorded only after the ability's coroutine has been run or drained, so
			// the journal entry follows whatever the ability did.
			this.GameController.Game.Journal.RecordUseIncapacitatedAbility (this.Ability.HeroTurnTakerController.CharacterCardController.Card, this.Ability.AbilityIndex);
			yield break;
		}
	}
}
