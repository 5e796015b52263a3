/*
 * Reports a successful damage increase. A pretend action shows the standard pretend prompt, and a
 * real increase above zero becomes a color-coded modifier line passed to the shared damage view.
 */
using UnityEngine;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View {
    public class UIIncreaseDamageAction : UIGameAction
    {
        public override IEnumerator DidApplyActionChanges()
        {
            var action = gameAction as IncreaseDamageAction;

            if (action.IsSuccessful)
            {
                if (action.IsPretend)
                {
                    UIGameView.Instance.ShowPrompt(GameConstants.PretendPromptText);
                }
                else if (action.AmountToIncrease > 0)
                {
                    // Prepare the message
                    string color = "[006400]";
                    // Reached only when the increase is above zero, so zero or negative amounts
                    // show nothing.
                    string modifier;
                    // Nemesis increases get their own wording. Example: with AmountToIncrease 1,
                    // the line reads "is a nemesis, increasing damage by [b]1[/b]." after the
                    // italic source; otherwise it reads "increased the damage by [b]1[/b]."
                    if (action.IsNemesisEffect)
                    {
                        modifier = color + "[i]" + action.SourceString + "[/i] is a nemesis, increasing damage by [b]" + action.AmountToIncrease + "[/b].[-]";
                    }
                    else
                    {
                        modifier = color + "[i]" + action.SourceString + "[/i] increased the damage by [b]" + action.AmountToIncrease + "[/b].[-]";
                    }

                    // Forward to the UIDealDamageAction, which tracks DamageModifiers for this task
                    UIDealDamageAction dealDamage = UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>();
                    yield return StartCoroutine(dealDamage.AddModifier(action, modifier));
                }
            }
            yield return null;
        }
    }
}
