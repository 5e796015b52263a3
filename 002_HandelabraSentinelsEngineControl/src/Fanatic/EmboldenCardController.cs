/*
 * Card controller for a card attached next to a hero character target. That hero's turn taker gets
 * one extra power use in its use-power phase, and at the end of the target owner's turn the hero
 * deals that target 2 radiant damage or the card is destroyed. Play attaches the card and, if it
 * ended up next to a card, also calls AddAdditionalPhaseActionPlay for the owner of that card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class EmboldenCardController : CardController
	{
		public EmboldenCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// The triggers read Card.Location to find the attached hero, so they are added only
			// after Play has moved the card.
			base.AllowAddingTriggersBeforePlay = false;
		}

		//此牌所贴附的英雄在使用能力阶段可额外使用一次能力
		public override void AddTriggers()
		{
			// The extra power goes to whichever turn taker's character card has this card in its
			// next-to location when the check runs.
			base.AddAdditionalPhaseActionTrigger((TurnTaker t) => t.CharacterCard != null && t.CharacterCard.NextToLocation.Cards.Contains(Card), Phase.UsePower, 1);

			//卡牌效果“在此牌所贴附目标的拥有者回合结束时，对该目标造成两点光耀伤害，否则摧毁此牌”
			AddDealDamageOrDestroyThisCardTrigger((PhaseChangeAction phaseChange) => Card.Location.OwnerCard != null && phaseChange.ToPhase.IsEnd && phaseChange.ToPhase.TurnTaker == Card.Location.OwnerCard.Owner, this.CharacterCard, Card.Location.OwnerCard, 2, DamageType.Radiant, false);
		}

		//实现卡牌效果“play special effect of embolden”
		public override IEnumerator Play()
		{
			//“选择一个英雄角色目标，将此牌置于其旁边”
			IEnumerator coroutine = base.SelectCardAndMoveThisCardNextToIt((Card card) => card.IsTarget && card.IsCharacter && card.IsHero, null, true);
			if (UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
			else
			{
				base.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
			// The extra power is granted only if a card was chosen and this card is now next to
			// it.
			if (Card.Location.IsNextToCard)
			{
				IEnumerator e = AddAdditionalPhaseActionPlay(Card.Location.OwnerTurnTaker, Phase.UsePower, 1);
				if (UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(e);
				}
				else
				{
					this.GameController.ExhaustCoroutine(e);
					yield return null;
				}
			}
			yield break;
		}
	}
}
