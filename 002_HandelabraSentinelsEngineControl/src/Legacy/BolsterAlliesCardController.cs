/*
 * When played, each hero player draws one card, except for heroes who are incapacitated or out of
 * the game.
 */
using System;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
	public class BolsterAlliesCardController : CardController
	{
		public BolsterAlliesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// The filter is checked for each hero turn taker, so an incapacitated hero's player
			// draws nothing while the others still draw.
			IEnumerator drawCardsE = EachPlayerDrawsACard(new Func<HeroTurnTaker, bool>((HeroTurnTaker t) => t.IsHero && !t.ToHero().IsIncapacitatedOrOutOfGame), false, true, null);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(drawCardsE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(drawCardsE);
				yield return null;
			}
			yield break;
		}
	}
}
