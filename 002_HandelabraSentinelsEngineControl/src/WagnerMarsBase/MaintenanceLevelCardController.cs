using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.WagnerMarsBase
{
	public class MaintenanceLevelCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{
		/// <summary>
		/// This identifier is used both to check that the sequence is in play and to find the card
		/// to go beneath.
		/// </summary>
		private const string SELF_DESTRUCT_SEQUENCE_IDENTIFIER = "SelfDestructSequence";

		public MaintenanceLevelCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		/// <summary>
		/// The Self Destruct Sequence redirect runs Before destruction, so it changes the
		/// destination before the card reaches the trash.
		/// </summary>
		public override void AddTriggers()
		{
			// At the end of the environment turn, play the top card of the environment deck.
			AddEndOfTurnTrigger(TurnTaker, PlayTheTopCardOfTheEnvironmentDeckResponse, new TriggerType[] { TriggerType.PlayCard });

			// At the start of the environment turn, the active heroes may agree to shuffle their trashes into their decks. If they do, this card is destroyed.
			AddStartOfTurnTrigger(TurnTaker, ShuffleToDestroyResponse, new TriggerType[] { TriggerType.MoveCard });

			// If this card is destroyed while Self Destruct Sequence is in play, put this card beneath Self Destruct Sequence instead.
			this.AddTrigger<DestroyCardAction>((DestroyCardAction destroyCard) => destroyCard.CardToDestroy.Card == base.Card && base.GameController.IsCardInPlayAndNotUnderCard(SELF_DESTRUCT_SEQUENCE_IDENTIFIER), PutOnSelfDestructSequencePileResponse, TriggerType.MoveCard, TriggerTiming.Before);
		}

		private IEnumerator PutOnSelfDestructSequencePileResponse(DestroyCardAction destroyCard)
		{
			// First() relies on a match existing. The trigger condition fires only while a card
			// with this identifier is in play.
			destroyCard.SetPostDestroyDestination(base.GameController.FindCardsWhere((Card card) => card.Identifier == SELF_DESTRUCT_SEQUENCE_IDENTIFIER).First().UnderLocation, null);
			yield return null;
			yield break;
		}

		private IEnumerator ShuffleToDestroyResponse(PhaseChangeAction phaseChange)
		{
			//ask if all players want to shuffle
			List<bool> storedResults = new List<bool>();
			// Only heroes whose character card is not flipped vote. The same filter decides whose
			// trash is shuffled, so flipped heroes are neither asked nor shuffled.
			IEnumerator yesNoE = MakeUnanimousDecision((HeroTurnTakerController hero) => !hero.CharacterCard.IsFlipped, SelectionType.ShuffleTrashIntoDeck, null, false, storedResults);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(yesNoE);
			}
			else
			{
				GameController.ExhaustCoroutine(yesNoE);
				yield return null;
			}
			// An empty result means no decision was made, and it is treated as a "no".
			if (storedResults.Count() > 0 && storedResults.First())
			{
				// if so shuffle each hero's trash
				foreach (HeroTurnTakerController hero in AllHeroControllers.Where((HeroTurnTakerController hero) => !hero.CharacterCard.IsFlipped))
				{
					IEnumerator shuffleE = ShuffleTrashIntoDeck(hero.TurnTaker);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(shuffleE);
					}
					else
					{
						GameController.ExhaustCoroutine(shuffleE);
						yield return null;
					}
				}
				//destroy card
				IEnumerator destroyE = DestroyCard(Card);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(destroyE);
				}
				else
				{
					GameController.ExhaustCoroutine(destroyE);
					yield return null;
				}
			}
		}
	}
}
