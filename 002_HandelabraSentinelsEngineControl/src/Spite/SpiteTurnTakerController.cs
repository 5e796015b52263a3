/*
 * Sets up the Spite deck at game start and afterwards keeps drug cards out of the trash. StartGame
 * first checks whether the character card controller is a
 * SpiteAgentOfGloomCharacterCardController. Only then does it mark every drug in the deck as
 * flipped, shuffle them and move them into the play area. In every case it then plays SafeHouse
 * and shuffles the deck. The trigger from AddTriggers intercepts any move of a drug to the trash
 * and puts that drug into play instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
	public class SpiteTurnTakerController : TurnTakerController
	{
		public SpiteTurnTakerController(TurnTaker turnTaker, GameController gameController)
			: base(turnTaker, gameController)
		{
		}

		public override IEnumerator StartGame()
		{
			if (CharacterCardController is SpiteAgentOfGloomCharacterCardController)
			{
				List<Card> drugs = TurnTaker.Deck.Cards.Where(c => c.IsDrug).ToList();
				foreach (var drug in drugs)
				{
					drug.SetFlipped(true);
				}
				// The order the drugs are laid out in play comes from the game's own RNG rather
				// than from a separate random source.
				drugs.Shuffle(base.GameController.Game.RNG);
				IEnumerator moveDrugsCoroutine = GameController.MoveCards(this, drugs, TurnTaker.PlayArea, false, false, cardSource: new CardSource(CharacterCardController));

				if (UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(moveDrugsCoroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(moveDrugsCoroutine);
					yield return null;
				}
			}

			Card safeHouse = TurnTaker.GetCardByIdentifier("SafeHouse");
			IEnumerator playCoroutine = this.GameController.PlayCard(this, safeHouse, true, cardSource: new CardSource(CharacterCardController));
			IEnumerator shuffleCoroutine = base.GameController.ShuffleCards(TurnTaker.Deck, new CardSource(this.CharacterCardController));

			// The play is started before the shuffle in both branches, so SafeHouse is played
			// before the deck is shuffled.
			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(playCoroutine);
				yield return this.GameController.StartCoroutine(shuffleCoroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(playCoroutine);
				GameController.ExhaustCoroutine(shuffleCoroutine);
				yield return null;
			}
			yield break;
		}

		public override void AddTriggers()
		{
			// Before timing lets the response act while the move to the trash is still pending.
			Trigger<MoveCardAction> trigger = new Trigger<MoveCardAction>(GameController, (MoveCardAction move) => move.CardToMove.IsDrug && move.Destination == TurnTaker.Trash, PutTheDrugIntoPlayResponse, new TriggerType[] { TriggerType.PlayCard }, TriggerTiming.Before, new CardSource(CharacterCardController), null, false);
			GameController.AddTrigger(trigger);
		}

		private IEnumerator PutTheDrugIntoPlayResponse(MoveCardAction action)
		{
			var cardSource = new CardSource(CharacterCardController);
			// The cancel runs ahead of the play, so the drug does not also reach the trash; both
			// calls share one CardSource.
			IEnumerator cancelCoroutine = GameController.CancelAction(action, cardSource: cardSource);
			IEnumerator playCoroutine = GameController.PlayCard(this, action.CardToMove, true, cardSource: cardSource);


			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(cancelCoroutine);
				yield return this.GameController.StartCoroutine(playCoroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(cancelCoroutine);
				GameController.ExhaustCoroutine(playCoroutine);
				yield return null;
			}
			yield break;
		}
	}
}
