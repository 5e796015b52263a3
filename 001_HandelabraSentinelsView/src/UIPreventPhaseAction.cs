/*
 * After a successful phase prevention, shows a timed prompt naming the source card, the turn taker
 * and the skipped phase; a failed action shows nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIPreventPhaseAction : UIGameAction
	{
		public override IEnumerator DidPerformAction()
		{
			PreventPhaseAction action = gameAction as PreventPhaseAction;
			if (action.IsSuccessful)
			{
				string output = action.CardSource.Card.Title + " caused " + action.TurnPhase.TurnTaker.Name + " to skip their " + action.TurnPhase.FriendlyPhaseName + " phase.";
				yield return StartCoroutine(UIGameView.Instance.ShowPromptForDuration(output, GameConstants.PromptDuration));
			}
		}
	}
}
