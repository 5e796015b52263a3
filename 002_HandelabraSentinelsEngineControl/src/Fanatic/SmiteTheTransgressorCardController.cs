/*
 * Card controller whose play deals 2 melee damage from the hero character card to one chosen
 * target, then gives the hero's turn taker one extra use-power action this turn.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class SmiteTheTransgressorCardController : CardController
	{
		public SmiteTheTransgressorCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		//卡牌效果“smite the transgressor的效果”
		public override IEnumerator Play()
		{
			//伤害效果“对一个目标造成两点近战伤害”
			IEnumerator coroutine = base.SelectTargetAndDealDamage(base.CharacterCard, 2, DamageType.Melee, false, false, null, null, null, false, false, null, null, false, null);
			// The damage resolves fully before the extra power is granted.
			if (UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
			else
			{
				base.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
			//卡牌效果“额外进行一次使用能力”
			IEnumerator additional = AdditionalPhaseActionThisTurn(TurnTaker, Phase.UsePower, 1, true);
			// The extra action applies to this turn only, in the use-power phase, and adds a count
			// of 1.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(additional);
			}
			else
			{
				GameController.ExhaustCoroutine(additional);
				yield return null;
			}
			yield break;
		}
	}
}
