/*
 * After a successful redirect, shows the pretend prompt for hypothetical actions; otherwise it
 * appends an italic note naming the source and the new target to the damage display.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIRedirectDamageAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			RedirectDamageAction action = gameAction as RedirectDamageAction;
			if (action.IsSuccessful)
			{
				if (action.IsPretend)
				{
					UIGameView.Instance.ShowPrompt(GameConstants.PretendPromptText);
				}
				else
				{
					string modifier = "[i]" + action.SourceString + "[/i] redirected the damage to [i]" + action.NewTarget.Title + "[/i].";
					// The component is read from the factory's own GameObject, so it must be
					// attached there.
					UIDealDamageAction dealDamage = UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>();
					yield return StartCoroutine(dealDamage.AddModifier(action, modifier));
				}
			}
			yield return null;
		}
	}
}
