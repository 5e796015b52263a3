/*
 * After a successful reduction, shows the pretend prompt for hypothetical actions; otherwise it
 * adds a colored note with the reduced amount to the damage display.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
    public class UIReduceDamageAction : UIGameAction
    {
		public override IEnumerator DidApplyActionChanges()
		{
			ReduceDamageAction action = gameAction as ReduceDamageAction;
			if (action.IsSuccessful)
			{
				if (action.IsPretend)
				{
					UIGameView.Instance.ShowPrompt(GameConstants.PretendPromptText);
				}
				else
				{
                    // Reductions of zero or less add no note.
                    if (action.AmountToReduce > 0)
                    {
                        string modifier = "[640000][i]" + action.SourceString + "[/i] reduced the damage by [b]" + action.AmountToReduce + "[/b].[-]";
                        UIDealDamageAction dealDamage = UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>();
                        yield return StartCoroutine(dealDamage.AddModifier(action, modifier));
                    }
				}
			}
			yield return null;
		}
	}
}
