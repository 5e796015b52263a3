/*
 * At the end of the villain turn this citizen makes each player discard a card, and a second card
 * if Sweat is in play. If Blood is in play, it then deals each hero character card melee damage
 * equal to that player's discards this turn. The steps run strictly in that order, so the damage
 * count includes both discards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenTearsCardController : CardController
	{
		private string CITIZEN_BLOOD_IDENTIFIER = "CitizenBlood";
		private string CITIZEN_SWEAT_IDENTIFIER = "CitizenSweat";

		public CitizenTearsCardController(Card card, TurnTakerController turnTakerController)
		: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// At the end of the villain turn, {CitizenTears} causes each player to discard a card. 
			//Then, if {CitizenSweat} is in play, it forces each player to discard 1 more card. 
			//Finally, if {CitizenBlood} is in play, each hero deals themselves 
			//melee damage equal to the number of cards they discarded this turn.
			base.AddEndOfTurnTrigger(TurnTaker, DiscardCardsResponse, TriggerType.DiscardCard);
		}

		public override IEnumerator Play()
		{
			// When this card enters play, nothing happens.
			yield return null;
		}

		private IEnumerator DiscardCardsResponse(PhaseChangeAction phaseChange)
		{
			IEnumerator discardE = this.EachPlayerDiscardsCards(1, 1, null, true);
			if (base.UseUnityCoroutines)
				yield return this.GameController.StartCoroutine(discardE);
			else
			{
				this.GameController.ExhaustCoroutine(discardE);
				yield return null;
			}

			if (GameController.IsCardInPlayAndNotUnderCard(CITIZEN_SWEAT_IDENTIFIER))
			{
				string output = "Citizen Sweat is in play. Citizen Tears forces all players to discard 1 more card.";
				Log.Debug(output);
				// The message coroutine is built here but only runs in the branch below, ahead of
				// the second discard.
				IEnumerator message = GameController.SendMessageAction(
					output,
					Priority.Medium, GetCardSource());
				discardE = this.EachPlayerDiscardsCards(1, 1, null, true);
				if (base.UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(message);
					yield return this.GameController.StartCoroutine(discardE);
				}
				else
				{
					this.GameController.ExhaustCoroutine(message);
					this.GameController.ExhaustCoroutine(discardE);
					yield return null;
				}
			}

			if (GameController.IsCardInPlayAndNotUnderCard(CITIZEN_BLOOD_IDENTIFIER))
			{
				string output = "Citizen Blood is in play. Citizen Tears deals each hero melee damage equal to the number of cards discarded by that player this turn.";
				Log.Debug(output);
				IEnumerator message = GameController.SendMessageAction(
					output,
					Priority.High, GetCardSource());

				// X is evaluated per target: it counts this turn's journal entries for discarded
				// hero cards whose origin location belongs to that card's owner, and gives null
				// when there is no card. For example, with Sweat in play a player who discarded 2
				// cards takes 2. Discards from other effects earlier this turn count too.
				Func<Card, int?> X = card => card != null
					? this.GameController.Game.Journal.MoveCardEntriesForHeroCardsDiscardedThisTurn()
						.Where(e => e.FromLocation.OwnerTurnTaker == card.Owner)
						.Count()
					: (int?)null;
				// The damage source is this card, and only hero character cards are hit.
				IEnumerator dealDamageE = DealDamage(Card, (Card card) => card.IsHero && card.IsCharacter, X, DamageType.Melee);
				if (base.UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(message);
					yield return this.GameController.StartCoroutine(dealDamageE);
				}
				else
				{
					this.GameController.ExhaustCoroutine(message);
					this.GameController.ExhaustCoroutine(dealDamageE);
					yield return null;
				}
			}
		}
	}
}
