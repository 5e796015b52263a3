/*
 * Reports a successful irreducible-damage effect. A pretend action shows the standard pretend
 * prompt; otherwise a plain, uncolored line naming the source is added to the shared damage view's
 * modifiers.
 */
using UnityEngine;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View {
    public class UIMakeDamageIrreducibleAction : UIGameAction
    {
        public override IEnumerator DidApplyActionChanges()
        {
            var action = gameAction as MakeDamageIrreducibleAction;

            if (action.IsSuccessful)
            {
                if (action.IsPretend)
                {
                    UIGameView.Instance.ShowPrompt(GameConstants.PretendPromptText);
                }
                else
                {
                    // Prepare the message
                    string modifier = action.SourceString + " made the damage irreducible.";

                    // Forward to the UIDealDamageAction, which tracks DamageModifiers for this task
                    UIDealDamageAction dealDamage = UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>();
                    // This hook waits until the damage view has taken the modifier, in the same
                    // way as the other damage-modifier actions.
                    yield return StartCoroutine(dealDamage.AddModifier(action, modifier));
                }
            }
            yield return null;
        }
    }
}
