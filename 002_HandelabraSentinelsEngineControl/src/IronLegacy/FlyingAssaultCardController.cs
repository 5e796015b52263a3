/*
 * Plays an attack in which the character card deals H - 1 projectile damage to the highest-HP hero
 * target. After that damage, DecisionMaker chooses equipment cards to destroy, with 2 passed as
 * the count.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class FlyingAssaultCardController : CardController
	{
		public FlyingAssaultCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

        public override IEnumerator Play()
        {
            IEnumerator coroutine = DealDamageToHighestHP(CharacterCard, 1, c => c.IsHero, H - 1, DamageType.Projectile, false, false, null, 1);
            // Both coroutines are created here, but they are run in sequence below, so the damage
            // always finishes before any equipment is chosen.
            IEnumerator destroyCoroutine = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria(c => c.IsEquipment, "equipment", true, false), 2);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
                yield return GameController.StartCoroutine(destroyCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                GameController.ExhaustCoroutine(destroyCoroutine);
                yield return null;
            }
        }
	}
}
