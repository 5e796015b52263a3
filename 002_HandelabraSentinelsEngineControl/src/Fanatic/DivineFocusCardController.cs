/*
 * Card controller that acts only through triggers, since Play does nothing. At the start of each
 * turn the hero is asked to discard a card, and only if a card was discarded does the hero deal 2
 * radiant damage to the villain target with the highest HP. At the start of the owner's own turn a
 * second trigger makes the hero deal itself 4 fire damage or destroy this card.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class DivineFocusCardController : CardController
	{
		public DivineFocusCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		//角色设置相关动作：回合/阶段开始时
		public override void AddTriggers()
		{
			//每回合开始时可弃一张牌，然后对生命值最高的反派造成光耀伤害
			base.AddTrigger<PhaseChangeAction>((PhaseChangeAction phaseChange) => phaseChange.ToPhase.IsStart, (PhaseChangeAction phaseChange) => this.DiscardToDealDamageResponse(phaseChange), new TriggerType[]
			{
				TriggerType.DiscardCard,
				TriggerType.DealDamage
			}, TriggerTiming.After, null, false, true, null);

			//你的回合开始时对自己造成4点火焰伤害，否则摧毁此牌
			AddDealDamageOrDestroyThisCardTrigger((PhaseChangeAction phaseChange) => phaseChange.ToPhase.TurnTaker == this.TurnTaker && phaseChange.ToPhase.IsStart, this.CharacterCard, this.CharacterCard, 4, DamageType.Fire, false);
		}
		/// <summary>
		/// Play has no effect of its own; everything the card does comes from the triggers added in
		/// AddTriggers.
		/// </summary>
		public override IEnumerator Play()
		{
			yield return null;
		}

		//卡牌效果函数：弃一张牌，若弃了牌则对生命值最高的反派目标造成两点光耀伤害
		private IEnumerator DiscardToDealDamageResponse(PhaseChangeAction phaseChange)
		{
			// Holds the discard decision so the code can tell afterwards whether a card was
			// actually discarded.
			List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
			IEnumerator discardEnumerable = this.SelectAndDiscardCard(this.HeroTurnTakerController, true, null, storedResults);
			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(discardEnumerable);
			}
			else
			{
				this.GameController.ExhaustCoroutine(discardEnumerable);
				yield return null;
			}
			//缓存刚才弃掉的牌
			Card discardCard = (from d in storedResults where d.Completed select d.SelectedCard).FirstOrDefault<Card>();
			if (discardCard != null)
			{
				// Hits 1 target among villain cards, the one with the highest HP, for 2 radiant
				// damage; with villain targets at 20 and 12 HP, the 20 HP one is hit.
				IEnumerator selectAndDamageEnumerable = DealDamageToHighestHP(this.CharacterCard, 1, (Card card) => card.IsVillain, 2, DamageType.Radiant, false, false);
				if (UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(selectAndDamageEnumerable);
				}
				else
				{
					this.GameController.ExhaustCoroutine(selectAndDamageEnumerable);
					yield return null;
				}
			}
			yield break;
		}
	}
}
