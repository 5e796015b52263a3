/*
 * Supplies a hero character's power and its three incapacitated abilities, each built from engine
 * helpers and run through the same Unity-or-exhaust coroutine pattern.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
	public class HorusOfTwoHorizonsCharacterCardController : HeroCharacterCardController
	{
		public HorusOfTwoHorizonsCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		/// <summary>
		/// Index 0 to 2 picks the ability; any other index matches no case and does nothing.
		/// </summary>
		public override IEnumerator UseIncapacitatedAbility(int index)
		{
			switch (index)
			{
				case 0:
					//A player may draw a card.
					IEnumerator drawE = SelectHeroToDrawCard(HeroTurnTakerController);
					// UseUnityCoroutines chooses between yielding the routine through
					// StartCoroutine and running it to completion with ExhaustCoroutine.
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(drawE);
					}
					else
					{
						GameController.ExhaustCoroutine(drawE);
						yield return null;
					}
					break;
				case 1:
					//Destroy 1 Ongoing card.
					IEnumerator destroyE = SelectAndDestroyCard(HeroTurnTakerController, (Card card) => card.IsOngoing);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(destroyE);
					}
					else
					{
						GameController.ExhaustCoroutine(destroyE);
						yield return null;
					}
					break;
				case 2:
					//Select 1 card from the villain trash and put it on top of the Villain deck.
					TurnTakerController villain = GameController.FindVillainTurnTakerController();
					// The villain turn taker is looked up when the ability is used, and any card
					// in its trash qualifies because the filter accepts every card.
					IEnumerator moveE = SelectCardFromLocationAndMoveIt(HeroTurnTakerController, villain.TurnTaker.Trash, (Card card) => true, villain.TurnTaker.Deck, false, false, false);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(moveE);
					}
					else
					{
						GameController.ExhaustCoroutine(moveE);
						yield return null;
					}
					break;
			}

			yield break;
		}

		/// <summary>
		/// The index is ignored, so the power is the same whatever value is passed.
		/// </summary>
		public override IEnumerator UsePower(int index = 0)
		{
			//Draw 3 cards
			IEnumerator drawE = DrawCards(3);
			//then discard up to 2 cards
			IEnumerator discardE = SelectAndDiscardCards(HeroTurnTakerController, new int?(2), false);
			// The draw finishes before the discard starts, so the three new cards can be among
			// those discarded; "up to 2" lets the player discard fewer.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(drawE);
				yield return GameController.StartCoroutine(discardE);
			}
			else
			{
				GameController.ExhaustCoroutine(drawE);
				GameController.ExhaustCoroutine(discardE);
				yield return null;
			}
			yield return null;
		}
	}
}
