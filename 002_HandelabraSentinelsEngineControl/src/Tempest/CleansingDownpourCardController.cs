/*
 * Card with no play effect whose power lets every hero target gain 2 HP.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
	public class CleansingDownpourCardController : CardController
	{
		public CleansingDownpourCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// When this card enters play, nothing happens.
			yield return null;
		}

		public override IEnumerator UsePower(int index = 0)
		{
			// The index argument is not read, so any power index gives the same heal. Choices go
			// through this hero's turn taker controller.
			IEnumerator e = GainHP(HeroTurnTakerController, (Card c) => c.IsHero, 2);
			if (UseUnityCoroutines)
				yield return GameController.StartCoroutine(e);
			else
			{
				GameController.ExhaustCoroutine(e);
				yield return null;
			}
		}
	}
}
