/*
 * Controls a hero character card. Its power deals 3 melee damage to a chosen target. If the hero
 * is still neither incapacitated nor out of the game afterwards, the power then destroys one hero
 * ongoing or equipment card. Three incapacitated abilities are chosen by index. Each step either
 * yields its engine coroutine to Unity or exhausts it synchronously, depending on
 * UseUnityCoroutines, so the next step runs only after the previous one has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class DarkWatchMrFixerCharacterCardController : HeroCharacterCardController
	{
		public DarkWatchMrFixerCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// Shows the hero ongoing and equipment cards in play, which is the same set the power
			// can destroy.
			SpecialStringMaker.ShowListOfCardsInPlay(new LinqCardCriteria((c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing/equipment"));
		}

		public override IEnumerator UsePower(int index = 0)
		{
			// Deal 3 melee damage.
			IEnumerator coroutine = SelectTargetAndDealDamage(CharacterCard, 3, DamageType.Melee);
			// Both branches finish the damage before the incapacitation check below, so that check
			// sees the result of the damage.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			//	If Mr. Fixer is not incapacitated, Destroy 1 hero ongoing or equipment card.
			if (!HeroTurnTaker.IsIncapacitatedOrOutOfGame)
			{
				coroutine = SelectAndDestroyCard(HeroTurnTakerController, new LinqCardCriteria((c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment"));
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
		public override IEnumerator UseIncapacitatedAbility(int index)
		{
			// An index outside 0 to 2 matches no case and does nothing.
			switch (index)
			{
				case 0:
					//One player may use a power.
					IEnumerator coroutine = SelectHeroToUsePower(HeroTurnTakerController);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}
					break;
				case 1:
					//	Destroy 1 environment card.
					coroutine = SelectAndDestroyCard(HeroTurnTakerController, new LinqCardCriteria((c) => c.IsEnvironment, "environment"));
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}
					break;
				case 2:
					//	Put a card from a trash on the bottom of its owner's deck.
					List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
					// storedResults captures the decision so the chosen card can be read after the
					// coroutine finishes. optional: false makes the selection mandatory.
					coroutine = SelectCard(HeroTurnTakerController, SelectionType.MoveCardOnBottomOfDeck, (c) => c.IsInTrash, storedResults: storedResults, optional: false);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}

					// The move happens only if some decision completed with a card. Otherwise the
					// ability ends without moving anything.
					if (storedResults.Any(d => d.Completed && d.SelectedCard != null))
					{
						Card selectedCard = storedResults.FirstOrDefault().SelectedCard;
						// The card goes to its owner's deck, not to the deck of the player who
						// made the choice.
						coroutine = MoveCard(selectedCard, selectedCard.Owner.Deck, true);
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
					break;
			}
		}
	}
}
