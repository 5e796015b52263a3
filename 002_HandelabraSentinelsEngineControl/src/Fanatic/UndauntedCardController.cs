/*
 * Card controller that acts only through triggers, with Play doing nothing. Damage of exactly 1
 * aimed at the hero character card is cancelled before it lands, and damage of 5 or more aimed at
 * it is reduced by 2.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class UndauntedCardController : CardController
	{
		public UndauntedCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}
		/// <summary>
		/// Each condition checks Amount as it stands when its trigger runs: for example, 6 damage
		/// is reduced to 4, and 1 damage is cancelled.
		/// </summary>
		public override void AddTriggers()
		{
			//卡牌效果：你将受到1点伤害时取消之
			base.AddTrigger<DealDamageAction>((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard && dealDamage.Amount == 1, (DealDamageAction dealDamage) => this.CancelResponse(dealDamage), TriggerType.WouldBeDealtDamage, TriggerTiming.Before, ActionDescription.Unspecified, false);

			//卡牌效果：你将受到5点或以上伤害时，伤害减少2点
			AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard && dealDamage.Amount >= 5, 2);
		}

		public override IEnumerator Play()
		{
			yield return null;
		}

		/// <summary>
		/// Returns true for any damage aimed at the hero character card, so the engine treats the
		/// order of effects as able to change the outcome; if another effect first reduces 3 damage
		/// to 1, the cancel then applies.
		/// </summary>
		public override bool CanOrderAffectOutcome(GameAction action)
		{
			return (action is DealDamageAction ? ((action as DealDamageAction).Target == this.CharacterCard) : false);
		}
	}
}
