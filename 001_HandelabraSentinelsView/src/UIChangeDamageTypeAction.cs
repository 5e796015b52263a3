/*
 * After a successful damage type change, shows the pretend prompt if the change is pretend.
 * Otherwise it adds a "changed the damage type" line to the shared UIDealDamageAction, so the line
 * appears with that damage's output. A failed change shows nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIChangeDamageTypeAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			ChangeDamageTypeAction action = this.gameAction as ChangeDamageTypeAction;
			if (action.IsSuccessful)
			{
				if (action.IsPretend)
				{
					UIGameView.Instance.ShowPrompt(GameConstants.PretendPromptText);
				}
				else
				{
					string modifierString = action.SourceString + " changed the damage type to " + action.DamageType + ".";
					UIDealDamageAction dealDamageAction = UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>();
					yield return base.StartCoroutine(dealDamageAction.AddModifier(action, modifierString));
				}
			}
			yield return null;
		}
	}
}
