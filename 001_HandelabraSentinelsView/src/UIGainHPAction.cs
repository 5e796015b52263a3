/*
 * Reacts after the engine applies a successful HP gain by refreshing the gainer's HP bar,
 * redrawing its character cutout when it has one, and then showing a timed prompt that describes
 * the result. An unsuccessful action produces nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIGainHPAction : UIGameAction
	{
        public override IEnumerator DidApplyActionChanges()
        {
            Debug.Log("UIGainHPAction DidApplyActionChanges");
            if (gameAction.IsSuccessful)
            {
                GainHPAction action = gameAction as GainHPAction;

                // HP has been gained, update the HP bar
                UICardView view = UIGameView.Instance.FindCardViewForCard(action.HpGainer);
                if (view != null)
                {
                    view.UpdateHPView(true);
                }
                // Update the character cutout if the HP gainer is a Character
                if (UIGameView.Instance.characterPanels.ContainsKey(action.HpGainer.Owner.Identifier) && action.HpGainer.IsCharacter)
                {
                    // The key check above guards this indexer, so a card whose owner has no panel,
                    // or a card that is not a character, skips the cutout.
                    UICharacterPanel characterPanel = UIGameView.Instance.characterPanels[action.HpGainer.Owner.Identifier];

                    UICharacterCutout cutout = characterPanel.GetCutoutForCard(action.HpGainer);
                    if (cutout != null)
                    {
                        // Waiting for the cutout sprites to finish updating keeps the prompt from
                        // appearing before the portrait changes.
                        yield return StartCoroutine(cutout.UpdateCutoutSpritesAsync());
                    }
                }

                // Prepare and show the message
                string message = "[i]" + action.HpGainer.Title + "[/i] ";

                // If nothing was regained, show a different message
                if (action.AmountActuallyGained <= 0)
                {
                    // With zero gain, HP equal to its maximum reads as already full, and any other
                    // HP reads as no gain.
                    if (action.HpGainer.HitPoints == action.HpGainer.MaximumHitPoints)
                    {
                        message += "is already at maximum hp.";
                    }
                    else
                    {
                        message += "regained no hp.";
                    }
                }
                else
                {
                    // The sound plays only when HP actually rose.
                    PlaySoundEffect();
                    message += "regained [b]" + action.AmountActuallyGained + "[/b] hp";
                    // Example: with maximum 30 and HP 27, a gain of 3 leaves HP at 30, so the
                    // prompt reads "regained [b]3[/b] hp and is now at maximum hp."
                    if (action.HpGainer.HitPoints == action.HpGainer.MaximumHitPoints)
                    {
                        message += " and is now at maximum hp.";
                    }
                    else
                    {
                        message += ".";
                    }
                }

                yield return StartCoroutine(UIGameView.Instance.ShowPromptForDuration(message, GameConstants.PromptDuration));
            }
        }
    }
}
