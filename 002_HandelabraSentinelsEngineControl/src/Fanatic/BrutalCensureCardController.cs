/*
 * Card controller whose play deals 2 radiant damage from the hero character card to one chosen
 * target, then has the hero draw one card. The damage coroutine runs to completion before the draw
 * coroutine is started.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class BrutalCensureCardController : CardController
	{
		public BrutalCensureCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}
		public override IEnumerator Play()
		{
			//对一个目标造成两点光耀伤害
			IEnumerator coroutine1 = SelectTargetAndDealDamage(this.CharacterCard, 2, DamageType.Radiant, false, false, null, null, null, false, false, null, null, false, null);
			// Waiting on the damage here is what puts the draw after the damage has fully
			// resolved.
			if(UseUnityCoroutines) yield return this.GameController.StartCoroutine(coroutine1);
			else
			{
				this.GameController.ExhaustCoroutine(coroutine1);
				yield return null;
			}

			//抽一张牌
			IEnumerator coroutine2 = DrawCard(this.HeroTurnTakerController.HeroTurnTaker, true, null);
			if(UseUnityCoroutines) yield return this.GameController.StartCoroutine(coroutine2);
			else
			{
				this.GameController.ExhaustCoroutine(coroutine2);
				yield return null;
			}
			yield break;
		}
	}
}
