/*
 * Card controller whose play first has the hero destroy one chosen ongoing or environment card,
 * then deal 1 radiant damage from the hero character card to each of up to 3 chosen targets.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class ConsecratedGroundCardController : CardController
	{
		public ConsecratedGroundCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			//选择并摧毁生效中的牌或者环境牌
			IEnumerator destroy = SelectAndDestroyCard(base.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsOngoing || c.IsEnvironment, "ongoing or environment"), false, null);
			// The destroy step is finished before any targets are chosen, so a card destroyed here
			// is no longer in play to be picked for damage.
			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(destroy);
			}
			else
			{
				this.GameController.ExhaustCoroutine(destroy);
				yield return null;
			}

			//对至多三个目标各造成一点光耀伤害
			var damageCoroutine = SelectTargetsAndDealDamage(CharacterCard, 1, DamageType.Radiant, 3, false, 0, false, false, false, null, null, null, null, null, false, null);
			// 1 radiant damage to each of at most 3 targets, picked by the player only after the
			// destroy step.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(damageCoroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(damageCoroutine);
				yield return null;
			}
			yield break;
		}
	}
}
