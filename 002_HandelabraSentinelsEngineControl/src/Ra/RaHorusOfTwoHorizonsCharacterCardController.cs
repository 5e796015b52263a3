/*
 * Gives a hero character card a draw-and-discard power and three incapacitated abilities. Each one
 * runs engine coroutines one after another. When UseUnityCoroutines is set, each coroutine goes to
 * StartCoroutine and is yielded. Otherwise it goes to ExhaustCoroutine, followed by one null
 * yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
	public class RaHorusOfTwoHorizonsCharacterCardController : HeroCharacterCardController
	{
		public RaHorusOfTwoHorizonsCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator UseIncapacitatedAbility(int index)
		{
			// Index 0 lets a chosen hero draw a card. Index 1 destroys an ongoing card chosen
			// through this hero's controller. Index 2 moves a card from the villain trash to the
			// villain deck. Any other index does nothing.
			switch (index)
			{
				case 0:
					{
						IEnumerator drawE = this.SelectHeroToDrawCard(this.HeroTurnTakerController);
						if (this.UseUnityCoroutines)
						{
							yield return this.GameController.StartCoroutine(drawE);
						}
						else
						{
							this.GameController.ExhaustCoroutine(drawE);
							yield return null;
						}

						break;
					}
				case 1:
					{
						IEnumerator destroyE = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing", true, false));
						if (this.UseUnityCoroutines)
						{
							yield return this.GameController.StartCoroutine(destroyE);
						}
						else
						{
							this.GameController.ExhaustCoroutine(destroyE);
							yield return null;
						}

						break;
					}
				case 2:
					{
						// The villain turn taker is looked up when the ability is used. Under the
						// always-true criteria, any card in its trash can be picked.
						TurnTakerController villain = this.GameController.FindVillainTurnTakerController();
						IEnumerator moveE = this.SelectCardFromLocationAndMoveIt(this.HeroTurnTakerController, villain.TurnTaker.Trash, new LinqCardCriteria((Card card) => true, (Func<string>)null, true, false), villain.TurnTaker.Deck, false, true, false, false, false, null);
						if (this.UseUnityCoroutines)
						{
							yield return this.GameController.StartCoroutine(moveE);
						}
						else
						{
							this.GameController.ExhaustCoroutine(moveE);
							yield return null;
						}

						break;
					}
			}

			yield break;
		}

		public override IEnumerator UsePower(int index = 0)
		{
			// Draw three cards. Discard two cards.
			IEnumerator drawE = this.DrawCards(this.HeroTurnTakerController, 3);
			// Both coroutines are built before either runs. The draw still runs before the
			// discard, so the three new cards can be among the two discarded.
			IEnumerator discardE = this.SelectAndDiscardCards(this.HeroTurnTakerController, 2);
			if (this.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(drawE);
				yield return this.GameController.StartCoroutine(discardE);
			}
			else
			{
				this.GameController.ExhaustCoroutine(drawE);
				this.GameController.ExhaustCoroutine(discardE);
				yield return null;
			}

			yield return null;
		}
	}
}
