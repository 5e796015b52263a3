/*
 * After a successful set-phase-count action, shows a skipped-phase prompt naming the source card,
 * turn taker and phase.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UISetPhaseActionCountAction : UIGameAction
	{
		public override IEnumerator DidPerformAction()
		{
			SetPhaseActionCountAction action = gameAction as SetPhaseActionCountAction;
			if (action.IsSuccessful)
			{
				// Only a missing AmountToSet is treated as a skip; any numeric count shows
				// nothing.
				if (!action.AmountToSet.HasValue)
				{
					string output = action.CardSource.Card.Title + " caused " + action.TurnPhase.TurnTaker.Name + " to skip their " + action.TurnPhase.FriendlyPhaseName + " phase.";
					yield return StartCoroutine(UIGameView.Instance.ShowPromptForDuration(output, GameConstants.PromptDuration));
				}
			}
		}
	}
}
