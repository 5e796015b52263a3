/*
 * Card controller whose Play does nothing itself; while the card is in play it raises all damage
 * by 1. When the card is destroyed, it deals 2 fire damage and then 2 projectile damage to every
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883
{
    public class ExplosivesWagonCardController : CardController
    {
        public ExplosivesWagonCardController (Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
        
        public override void AddTriggers()
        {
			// The predicate accepts every DealDamageAction, so damage from any source to any
			// target gets the +1.
			AddIncreaseDamageTrigger((DealDamageAction dd) => true, 1);
            AddWhenDestroyedTrigger(DealDamageToAllTargets, new TriggerType[]{ TriggerType.DealDamage });
        }
		
		private IEnumerator DealDamageToAllTargets(DestroyCardAction destroy)
		{
			List<DealDamageAction> info = new List<DealDamageAction>();
			// The target is left null because DealMultipleInstancesOfDamage chooses targets
			// through the predicate passed below. This card is the source of both instances.
			info.Add(new DealDamageAction(GetCardSource (), base.Card, null, 2, DamageType.Fire));
			info.Add(new DealDamageAction(GetCardSource (), base.Card, null, 2, DamageType.Projectile));

			IEnumerator e = DealMultipleInstancesOfDamage(info, (Card c) => true);
			// This branch either hands the coroutine to Unity and waits for it, or drains it
			// synchronously with ExhaustCoroutine. Either way, the damage finishes before this
			// method ends.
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
