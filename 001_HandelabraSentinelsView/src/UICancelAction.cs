/*
 * Shows the visible result of a successful, non-pretend cancellation, and what it shows depends on
 * the cancelled action. A cancelled damage action adds a "prevented the damage" line to the shared
 * UIDealDamageAction component on the action factory. A cancelled card play dismisses the card
 * through the UIPlayCardAction component on this same object. Other cancelled action types,
 * pretend cancels and failed cancels show nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UICancelAction : UIGameAction
	{

        /// <summary>
        /// Both early phases yield a single frame and do nothing else; the base implementations are
        /// not called.
        /// </summary>
        public override IEnumerator WillPerformAction()
        {
            yield return null;
        }

            public override IEnumerator WillApplyActionChanges()
		{
            yield return null;
        }

		public override IEnumerator DidApplyActionChanges()
		{
			CancelAction action = gameAction as CancelAction;
            if(!action.IsPretend && action.IsSuccessful)
            {
                if(action.ActionToCancel != null)
                {
                    if(action.ActionToCancel is DealDamageAction)
                    {
                        DealDamageAction damageAction = action.ActionToCancel as DealDamageAction;

                        // The message needs a source card and a target with a title; without them
                        // nothing is shown.
                        if (action.CardSource != null && action.CardSource.Card != null && damageAction.Target != null && damageAction.Target.Title != null)
                        {
                            var color = "[9F4900]";
                            string modifierString = color + "[i]" + action.CardSource.Card.Title + "[/i] prevented the damage![/b][-]";
                            var dealDamageAction = UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>();
                            // If the damage action's own initiates text is not set yet, it is
                            // built here from the original source, amount, type and target. This
                            // way the cancel summary still says which damage was prevented.
                            if (string.IsNullOrEmpty(dealDamageAction.InitiatesText) && damageAction.DamageSource != null && damageAction.OriginalTarget != null)
                            {
                                dealDamageAction.InitiatesText = "[000000][i]" + damageAction.DamageSource.Title + "[/i] initiates [b]" + damageAction.OriginalAmount + "[/b] " + damageAction.OriginalDamageType + " damage to [i]" + damageAction.OriginalTarget.Title + "[/i].";
                            }
                            yield return base.StartCoroutine(dealDamageAction.AddModifier(action, modifierString));
                        }
                    }
                    else if (action.ActionToCancel is PlayCardAction)
                    {
                        PlayCardAction playCardAction = action.ActionToCancel as PlayCardAction;
                        UIPlayCardAction uiPlayCard = GetComponent<UIPlayCardAction>();
                        yield return base.StartCoroutine(uiPlayCard.DismissAssociatedCard(playCardAction.CardToPlay, true));
                    }
                }
            }
        }
    }
}
