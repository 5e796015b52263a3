/*
 * Card controller for a card placed next to a non-hero, non-character target. While it is
 * attached, that target is immune to damage and cannot deal damage. At the start of its owner's
 * turn the hero must deal itself 2 psychic damage or destroy this card, and the card is also
 * destroyed when the card it is next to leaves play. Play chooses the target and moves the card,
 * and the triggers then find that target through Card.Location.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class ChastiseCardController : CardController
	{
		public ChastiseCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// The triggers read Card.Location.OwnerCard, which names the target only once Play has
			// moved this card next to it.
			base.AllowAddingTriggersBeforePlay = false;
		}
		public override void AddTriggers()
		{
			// Both conditions read Card.Location.OwnerCard each time they are checked, so they
			// follow whichever card this one is currently next to.
			base.AddImmuneToDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == base.Card.Location.OwnerCard);
			base.AddCannotDealDamageTrigger((Card card) => card == base.Card.Location.OwnerCard);

			//“在你的回合开始时，对自己造成两点心灵伤害，否则摧毁此牌”
			AddDealDamageOrDestroyThisCardTrigger((PhaseChangeAction phaseChange) => phaseChange.ToPhase.IsStart && phaseChange.ToPhase.TurnTaker == this.TurnTaker, this.CharacterCard, this.CharacterCard, 2, DamageType.Psychic, false);
			//“如果贴附牌离开了贴附区，摧毁此牌”
			base.AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger(null);
		}

		//实现卡牌效果“play special effect of chastise”
		public override IEnumerator Play()
		{
			//“选择一个非英雄、非角色的目标，将此牌置于其旁边”
			IEnumerator coroutine = base.SelectCardAndMoveThisCardNextToIt((Card card) => card.IsTarget && !card.IsCharacter && !card.IsHero, null, true);
			if (UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
			else
			{
				base.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
			yield break;
		}
	}
}
