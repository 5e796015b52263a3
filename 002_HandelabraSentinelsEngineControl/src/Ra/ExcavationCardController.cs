/*
 * Card controller whose play lets the hero move up to three cards, one at a time, from the
 * environment trash to the environment deck, then draw one card for each card moved. The loop
 * stops early when the trash runs out or a selection returns no card. A message is sent when the
 * trash starts empty or when decisions were stored but none moved a card. The draw count is built
 * only from the decisions collected in allMovedCards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
	public class ExcavationCardController : CardController
	{
		public ExcavationCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			//记录环境牌组弃牌堆中的卡牌数量
			var environment = GameController.FindEnvironmentTurnTakerController().TurnTaker;
			// The count is read again after every move, so the loop ends as soon as the trash is
			// empty.
			int cardsInTrash = environment.Trash.Cards.Count();
			//初始化移动牌数量为零、结束移动为假的临时性标识符
			int cardsMoved = 0;
			bool doneMoving = false;

			//记录所有移动过的牌
			List<SelectCardDecision> allMovedCards = new List<SelectCardDecision>();

			//弃牌堆为空时发送提示信息
			if (cardsInTrash == 0)
			{
				// With cardsInTrash at 0 the loop below never runs, so allMovedCards stays empty
				// and no draw follows.
				IEnumerator message = GameController.SendMessageAction("There are no cards in the environment trash to move.", Priority.High, GetCardSource());
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(message);
				}
				else
				{
					GameController.ExhaustCoroutine(message);
					yield return null;
				}
			}

			//只要弃牌堆中仍有卡牌，且移动的牌不足三张，且没有结束移动
			while (cardsInTrash > 0 && cardsMoved < 3 && !doneMoving)
			{
				//记录本次选择的结果
				List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
				// Moves one chosen trash card to the environment deck, and storedResults receives
				// this round's decision.
				IEnumerator moveE = SelectCardFromLocationAndMoveIt(HeroTurnTakerController, environment.Trash, new LinqCardCriteria((Card card) => true), environment.Deck, false, true, false, true, true, storedResults);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(moveE);
				}
				else
				{
					GameController.ExhaustCoroutine(moveE);
					yield return null;
				}
				// Every round's decisions are kept, because the draw count is worked out from them
				// after the loop ends.
				allMovedCards.AddRange(storedResults);

				//如果玩家没有选择卡牌（放弃移动），结束移动
				if (allMovedCards.LastOrDefault() != null)
				{
					// A decision with no selected card ends the loop; any other decision counts
					// toward the cap of 3 cards.
					if (allMovedCards.LastOrDefault().SelectedCard == null)
					{
						doneMoving = true;
					}
					else
					{
						cardsMoved ++;
					}
				}
				else
				{
					// This branch runs only when no decision has been stored in any round so far,
					// and it stops the loop so the prompt cannot repeat without end.
					doneMoving = true;
				}
				// With the cap at 3, a trash holding 2 cards stops the loop after both have been
				// moved.
				cardsInTrash = environment.Trash.Cards.Count();
			}

			// Skipped when no decision was ever stored, so in that case neither a message nor a
			// draw happens.
			if (allMovedCards.FirstOrDefault() != null)
			{
				IEnumerable<Card> selectedCards = from d in allMovedCards where d.SelectedCard != null select d.SelectedCard;
				if (selectedCards.Count() == 0)
				{
					IEnumerator message = GameController.SendMessageAction("No cards were moved, so no cards will be drawn.", Priority.High, GetCardSource());
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(message);
					}
					else
					{
						GameController.ExhaustCoroutine(message);
						yield return null;
					}
				}
				else
				{
					// The draw count equals the number of decisions that hold a card; for example,
					// two cards moved and then an empty choice gives 2 draws.
					int cardsToDraw = selectedCards.Count();
					IEnumerator drawE = DrawCards(HeroTurnTakerController, cardsToDraw, true);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(drawE);
					}
					else
					{
						GameController.ExhaustCoroutine(drawE);
						yield return null;
					}
				}
			}
			yield break;
		}
	}
}
