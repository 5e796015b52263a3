/*
 * When played, this card moves equipment cards from hero trashes into their owners' hands. It then
 * puts one Overdrive from this turn taker's trash into play, or sends a message if none is there.
 * The status text counts equipment in the trashes of heroes whose character card is not flipped,
 * and counts Overdrive copies in this trash. The Play steps run in order, so the Overdrive lookup
 * comes after the equipment move.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class SalvageYardCardController : CardController
	{
		public SalvageYardCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			SpecialStringMaker.ShowNumberOfCardsAtLocations(() => GameController.FindHeroTurnTakerControllers().Where(httc => !httc.CharacterCard.IsFlipped).Select(httc => httc.TurnTaker.Trash), new LinqCardCriteria((c) => c.IsEquipment, "equipment", true));
			SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Trash, new LinqCardCriteria((c) => c.Identifier == "Overdrive", "Overdrive", true));
		}

		public override IEnumerator Play()
		{
			// Put equipment cards from any hero's trash into their owners' hands.
			IEnumerator coroutine = MoveCards(HeroTurnTakerController, new LinqCardCriteria((c) => c.IsEquipment && c.IsHero && c.IsInTrash, "equipment cards in any hero's trash"), (c) => c.Owner.ToHero().Hand, isPutIntoPlay: false, selectionType: SelectionType.MoveCard);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			//	If there is a copy of Overdrive in this trash, put it into play.
			Card overdrive = TurnTaker.Trash.Cards.Where(c => c.Identifier == "Overdrive").FirstOrDefault();
			if (overdrive != null)
			{
				coroutine = PlayCard(overdrive);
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
			else
			{
				coroutine = SendMessage($"There are no copies of Overdrive in {TurnTaker.Name}'s trash to put into play.");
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
	}
}
