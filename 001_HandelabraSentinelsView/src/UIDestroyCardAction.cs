/*
 * After a successful destruction, plays the sound and may show a message. It then removes the
 * card's view, relays out that location, refreshes the view of the card that owns the destroyed
 * card's current location, and hides the matching character cutout. A failed action, or one that
 * destroyed nothing, only hides the prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIDestroyCardAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			DestroyCardAction action = gameAction as DestroyCardAction;
            Debug.Log("UIDestroyCardAction DidApplyActionChanges: " + action);
			if (action.IsSuccessful && action.WasCardDestroyed)
			{
                PlaySoundEffect();
                // If ShowOutput is unset it counts as yes. When OverrideOutput is set, it replaces
                // the default message.
                if (!action.ShowOutput.HasValue || action.ShowOutput.Value)
                {
                    string output = "[i]" + action.CardToDestroy.Card.Title + "[/i] was destroyed!";
                    if (action.OverrideOutput != null)
                    {
                        output = action.OverrideOutput;
                    }
                    yield return base.StartCoroutine(UIGameView.Instance.ShowPromptForDuration(output, GameConstants.PromptDuration));
                }

				UICardView view = UIGameView.Instance.FindCardViewForCard(action.CardToDestroy.Card);
				if (view != null && view.Location != null)
				{
					view.Location.RemoveCardViewForCard(action.CardToDestroy.Card);
                    yield return base.StartCoroutine(view.Location.RefreshLayout());

					// Reads the location the card is in now. If that location belongs to a card,
					// that card's under-card display is updated.
					var ownerCard = action.CardToDestroy.Card.Location.OwnerCard;
					if (ownerCard != null)
					{
						var ownerView = UIGameView.Instance.FindCardViewForCard(ownerCard);
						if (ownerView != null && ownerView.Location != null)
						{
							ownerView.UpdateCardsUnderAndRepositionContainer();
						}
					}
				}

                string identifier = action.CardToDestroy.TurnTaker.Identifier;
                if (UIGameView.Instance.characterPanels.ContainsKey(identifier))
                {
                    UICharacterPanel panel = UIGameView.Instance.characterPanels[identifier];
                    // The cutout is hidden only if the card's turn taker has a character panel and
                    // the card has a cutout on it.
                    UICharacterCutout cutout = panel.GetCutoutForCard(action.CardToDestroy.Card);
                    if (cutout != null)
                    {
                        cutout.MakeVisible(false, true);
                    }
                }
			}
			else
			{
				UIGameView.Instance.HidePrompt();
			}
			yield return null;
		}
	}
}
