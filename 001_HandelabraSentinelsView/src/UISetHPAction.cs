/*
 * After a successful set-HP action, shows a timed prompt, plays the sound, refreshes the target's
 * card view and, for character cards with a panel, updates the cutout sprites; each step waits for
 * the one before it.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UISetHPAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			SetHPAction action = gameAction as SetHPAction;

			if (action.IsSuccessful)
			{
				string message = action.CardSource.Card.Title + " sets " + action.HpGainer.Title + "'s HP to " + action.Amount + ".";
				yield return StartCoroutine(UIGameView.Instance.ShowPromptForDuration(message, GameConstants.PromptDuration));

				PlaySoundEffect();

                UICardView view = UIGameView.Instance.FindCardViewForCard(action.HpGainer);
                if (view != null)
                {
                    // RefreshDisplay can return a different view object; only then is that view's
                    // location relaid out.
                    UICardView newView = view.RefreshDisplay(true);
                    if (newView != view)
                    {
                        yield return StartCoroutine(newView.Location.RefreshLayout());
                    }
                }

				// Non-character cards and owners without a character panel skip the cutout update.
				if (UIGameView.Instance.characterPanels.ContainsKey(action.HpGainer.Owner.Identifier) && action.HpGainer.IsCharacter)
				{
					UICharacterPanel characterPanel = UIGameView.Instance.characterPanels[action.HpGainer.Owner.Identifier];

					UICharacterCutout cutout = characterPanel.GetCutoutForCard(action.HpGainer);

					if (cutout != null)
					{
						yield return StartCoroutine(cutout.UpdateCutoutSpritesAsync());
					}
				}
			}
			yield return null;
		}
	}
}
