/*
 * At game start, the deck puts into play the card whose identifier is "LaParadojaMagnifica" and
 * shuffles the rest. It runs through the Unity-or-exhaust coroutine switch.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
	public class LaCapitanTurnTakerController : TurnTakerController
	{
		public LaCapitanTurnTakerController(TurnTaker turnTaker, GameController gameController)
			: base(turnTaker, gameController)
		{
		}

		public override IEnumerator StartGame()
		{
			// The match is by exact identifier, and the count of 1 brings in a single copy.
			IEnumerator coroutine = PutCardsIntoPlay_ShuffleDeck(new LinqCardCriteria(c => c.Identifier == "LaParadojaMagnifica", "named \"La Paradoja Magnifica\"", false, true), 1);
			if (this.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
			else
			{
				base.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
		}
	}
}
