/*
 * After a discard, plays the sound effect. If the discarding hero is the active turn taker, it
 * also removes the card from the hand area and relays the hand out.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIDiscardCardAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			PlaySoundEffect();

			DiscardCardAction action = gameAction as DiscardCardAction;
			TurnTakerController activeTurnTaker = UIGameView.Instance.GameController.ActiveTurnTakerController;
            if (action.HeroTurnTakerController == activeTurnTaker)
			{
				UIGameView.Instance.heroLayout.handArea.RemoveCardViewForCard(action.CardToDiscard);
                yield return base.StartCoroutine(UIGameView.Instance.heroLayout.handArea.RefreshLayout());
			}
			yield return null;
		}
	}

}
