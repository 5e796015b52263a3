/*
 * Runs three steps strictly in order: every player discards, the character card deals 2 sonic
 * damage to each hero target, and then this turn taker's deck discards X cards from its top, where
 * X is the number of hero-card discards the journal holds for this turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
	public class ConsiderThePriceOfVictoryCardController : CardController
	{
		public ConsiderThePriceOfVictoryCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			IEnumerator discardE = EachPlayerDiscardsCards(1, 1, null, true, null, false);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(discardE);
			}
			else
			{
				GameController.ExhaustCoroutine(discardE);
				yield return null;
			}
			IEnumerator dealDamageEnumerator = DealDamage(CharacterCard, (Card card) => card.IsHero, 2, DamageType.Sonic, false, false);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(dealDamageEnumerator);
			}
			else
			{
				GameController.ExhaustCoroutine(dealDamageEnumerator);
				yield return null;
			}
			IEnumerable<MoveCardJournalEntry> discardEntries = GameController.Game.Journal.MoveCardEntriesForHeroCardsDiscardedThisTurn();
			// X also counts discards made earlier in the turn: if three players discarded here and
			// one card was discarded before, X is 4; with no discards, X is 0.
			int X = discardEntries.Count();
			IEnumerator e = DiscardCardsFromTopOfDeck(TurnTakerController, X, false, null, true, null);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e);
			}
			else
			{
				GameController.ExhaustCoroutine(e);
				yield return null;
			}
			yield break;
		}
	}
}
