/*
 * After a successful reveal, plays the draw animation one card at a time, for all revealed cards
 * or only the matching ones depending on the display setting.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIRevealCardsAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			RevealCardsAction action = gameAction as RevealCardsAction;
			if (action.IsSuccessful && action.RevealedCards != null && action.RevealedCardDisplay == RevealedCardDisplay.ShowRevealedCards)
			{
				foreach (Card card in action.RevealedCards)
				{
					yield return StartCoroutine(PerformDrawCardAnimation(card));
				}
			}
			else if (action.IsSuccessful && action.MatchingCards != null && action.RevealedCardDisplay == RevealedCardDisplay.ShowMatchingCards)
			{
				foreach (Card card in action.MatchingCards)
				{
					yield return StartCoroutine(PerformDrawCardAnimation(card));
				}
			}
			yield return null;
		}
	}
}
