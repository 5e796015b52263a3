/*
 * At the start of its owner's turn, this card deals melee damage to a target picked by highest HP
 * among non-inmate cards, with the amount equal to the owner's trash size; the constructor
 * displays that trash count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller.TheBlock;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheBlock
{
	public class TimeCrazedPrisonerCardController : CardController
	{
		public TimeCrazedPrisonerCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Trash);
		}

		public override void AddTriggers()
		{
			AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction phaseChange) => DealDamageResponse(phaseChange), TriggerType.DealDamage);
		}

		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			// The amount ignores its card argument and counts the trash when evaluated, so 4 trash
			// cards give 4 damage and an empty trash gives 0.
			Func<Card, int?> X = (Card card) => TurnTaker.Trash.Cards.Count();
			IEnumerator e = DealDamageToHighestHP(Card, 2, (Card c) => !c.IsInmate, X, DamageType.Melee);
			// Either Unity runs the coroutine, or it is exhausted here so the damage completes
			// before this response yields.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e);
			}
			else
			{
				GameController.ExhaustCoroutine(e);
				yield return null;
			}
		}
	}
}
