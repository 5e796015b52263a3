/*
 * Card controller whose play deals 1 radiant damage from the hero character card to every non-hero
 * target, then has every hero target regain 1 HP. The damage step runs to completion before the
 * healing starts.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class HolyNovaCardController : CardController
	{
		public HolyNovaCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		//卡牌功能：对全场非英雄造成1点光耀伤害，然后全场英雄回复1点体力
		public override IEnumerator Play()
		{
			// The filter is only !IsHero, so villain and environment targets are both hit.
			IEnumerator damageE = DealDamage(this.CharacterCard, (Card card) => !card.IsHero, 1, DamageType.Radiant, false, false, null, null, null, false, null, null);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(damageE);
			}
			else
			{
				GameController.ExhaustCoroutine(damageE);
				yield return null;
			}
			// Heals every card that matches IsHero by 1, after the damage above has resolved.
			IEnumerator healE = GainHP(DecisionMaker, (Card card) => card.IsHero, 1);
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
