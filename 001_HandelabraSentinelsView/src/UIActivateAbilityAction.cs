/*
 * Before the engine applies an ability activation, shows a prompt naming the controlling turn
 * taker, the ability key and the card title, and waits the standard prompt duration before the
 * action continues.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIActivateAbilityAction : UIGameAction
	{		
		public override IEnumerator WillApplyActionChanges()
		{
			ActivateAbilityAction action = gameAction as ActivateAbilityAction;
			yield return base.StartCoroutine(UIGameView.Instance.ShowPromptForDuration("[i]" + action.ActivatableAbility.TurnTakerController.Name + "[/i] activates the " + action.ActivatableAbility.AbilityKey + " text on " + action.ActivatableAbility.CardController.Card.Title + "!", GameConstants.PromptDuration));
		}
	}

}
