/*
 * Adds two damage triggers to an ongoing-style card whose power burns the character and then
 * discards the card. While the card is in play, cold damage to Absolute Zero's character rises by
 * 1 and fire damage to it falls by 1.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class CryoChamberCardController : CardController
	{
        public CryoChamberCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
          
		}

        public override void AddTriggers()
        {
            // Both triggers check that the target is the character card, so damage to other
            // targets is unchanged.
            AddIncreaseDamageTrigger((dealDamage) => dealDamage.Target == CharacterCard && dealDamage.DamageType == DamageType.Cold, 1, false);
            AddReduceDamageTrigger((dealDamage) => dealDamage.Target == CharacterCard && dealDamage.DamageType == DamageType.Fire, 1);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Damage runs before the destroy, so while this card is still in play its own trigger
            // cuts the 5 fire to 4, unless other effects change it.
            IEnumerator dealDamageE = DealDamage(CharacterCard, CharacterCard, 5, DamageType.Fire, false, false);
            IEnumerator destroyE = DestroyCard(Card, false);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);
                // The synchronous branch keeps the same order: damage first, then the card
                // destroys itself.
                GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
        }
	}
}
