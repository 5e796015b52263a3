/*
 * Turns a successful, non-pretend immunity effect into a colored line that names the source card
 * and the protected target. It hands that line to the shared damage view, so it appears alongside
 * that damage's other modifiers.
 */
using UnityEngine;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View {
    public class UIImmuneToDamageAction : UIGameAction
    {
        public override IEnumerator DidApplyActionChanges()
        {
            var action = gameAction as ImmuneToDamageAction;
            // Every check must pass, because the message needs the source card's title and the
            // damage target's title. Otherwise nothing is shown.
            if (!action.IsPretend && action.IsSuccessful && action.CardSource != null && action.CardSource.Card != null && action.DealDamageAction != null && action.DealDamageAction.Target != null)
            {
                // Prepare the message
                string color = "[9F4900]";
                string modifier = color + "[i]" + action.CardSource.Card.Title + "[/i] made " + action.DealDamageAction.Target.Title + " immune to the damage![/b][-]";

                // Forward to the UIDealDamageAction, which tracks DamageModifiers for this task
                UIDealDamageAction dealDamage = UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>();
                yield return StartCoroutine(dealDamage.AddModifier(action, modifier));
            }
            yield return null;
        }
    }
}
