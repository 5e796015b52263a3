/*
 * Card controller whose play runs three steps in order: 1 melee damage from the hero character
 * card to one chosen target, then one card drawn by the hero, then 1 HP regained by the hero
 * character card. Each step is run to completion before the next coroutine starts.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class SanctifyingStrikeCardController : CardController
	{
		public SanctifyingStrikeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		//卡牌效果“sanctifying strike的效果”
		public override IEnumerator Play()
		{
			//伤害效果“对一个目标造成一点近战伤害”
			IEnumerator coroutine = base.SelectTargetAndDealDamage(base.CharacterCard, 1, DamageType.Melee, false, false, null, null, null, false, false, null, null, false, null);
			// Finishing the damage here is what keeps the draw and the heal after it.
			if (UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
			else
			{
				base.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
			//卡牌效果“抽一张牌”
			IEnumerator coroutine2 = base.DrawCard(base.HeroTurnTakerController.HeroTurnTaker, true, null);
			// The draw resolves before the heal is created, so the heal is always the final step.
			if (UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine2);
			}
			else
			{
				base.GameController.ExhaustCoroutine(coroutine2);
				yield return null;
			}

			//卡牌效果“回复1点体力”
			IEnumerator healE = GainHP(CharacterCard, 1);
			// The heal targets only the hero's own character card and comes last.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(healE);
			}
			else
			{
				GameController.ExhaustCoroutine(healE);
				yield return null;
			}
			yield break;
		}
	}
}
