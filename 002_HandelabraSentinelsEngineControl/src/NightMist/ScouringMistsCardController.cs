using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
	/// <summary>
	/// Reveals one card, deals damage based on its magic number, then trashes it.
	/// </summary>
	public class ScouringMistsCardController : CardController
	{
		public ScouringMistsCardController(Card card, TurnTakerController turnTakerController)
		: base(card, turnTakerController)
		{
		}


		public override IEnumerator Play()
		{
			// Reveal the top card of your deck.
			List<Card> storedResults = new List<Card>();
			// storedResults stays empty if no card could be revealed, and then the whole block
			// below is skipped.
			IEnumerator coroutine = RevealCards(TurnTaker.Deck, 1, storedResults, false, RevealedCardDisplay.Message);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			// Get the first card from storedResults and store it as a Card
			if (storedResults.Count() > 0)
			{
				Card revealedCard = storedResults.First();

				// Damage equals the revealed card's magic number
				if (revealedCard.MagicNumber != null)
				{
					// A revealed card without a magic number causes no damage, but it is still
					// moved to the trash below.
					int amount = revealedCard.MagicNumber.Value;

					// {NightMist} deals herself that much {InfernalDamage}, then deals that much {InfernalDamage} to 2 selected targets
					coroutine = DealDamage(CharacterCard, CharacterCard, amount, DamageType.Infernal);
					// The self-damage runs before the two selected targets are hit, so Night Mist
					// always takes her share first.
					IEnumerator selectCoroutine = SelectTargetsAndDealDamage(CharacterCard, 2, DamageType.Infernal, amount, false, 0);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
						yield return GameController.StartCoroutine(selectCoroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						GameController.ExhaustCoroutine(selectCoroutine);
						yield return null;
					}
				}

				// Put the revealed card into the trash.
				coroutine = MoveCard(revealedCard, TurnTaker.Trash, false, false, false, true, false);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}
			}
		}
	}
}
