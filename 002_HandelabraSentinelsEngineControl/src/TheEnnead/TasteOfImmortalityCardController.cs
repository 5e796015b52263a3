/*
 * Runs two steps in order. First it plays the bottom card from under the card whose identifier is
 * TheShrineOfTheEnnead, or sends a low-priority message if nothing lies under it. Then it has
 * villain targets regain H - 1 HP.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class TasteOfImmortalityCardController : CardController
	{
		public TasteOfImmortalityCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// Play the bottom card from under the Shrine of the Ennead.
			Card shrine = this.FindCardsWhere((c) => c.Identifier == "TheShrineOfTheEnnead").FirstOrDefault();
			// If no card has that identifier, the first step and its message are skipped, but the
			// healing still runs.
			if (shrine != null)
			{
				// The variable named top holds the bottom card of the under location. Null means
				// nothing is under the card.
				Card top = shrine.UnderLocation.BottomCard;
				if (top != null)
				{
					IEnumerator coroutine = this.PlayCard(top, true);
					if (this.UseUnityCoroutines)
					{
						yield return this.GameController.StartCoroutine(coroutine);
					}
					else
					{
						this.GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}
				}
				else
				{
					IEnumerator coroutine = SendMessage("There are no cards under the Shrine of the Ennead for Taste of Immortality to bring into play.", Priority.Low, null, false);
					if (this.UseUnityCoroutines)
					{
						yield return this.GameController.StartCoroutine(coroutine);
					}
					else
					{
						this.GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}
				}
			}

			// Villain targets regain {H - 1} HP.
			IEnumerator other = this.GainHP(this.DecisionMaker, (Card c) => c.IsVillain, H - 1);
			// With H of 4, each villain target regains 3 HP.
			if (this.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(other);
			}
			else
			{
				this.GameController.ExhaustCoroutine(other);
				yield return null;
			}
			yield break;
		}
	}
}
