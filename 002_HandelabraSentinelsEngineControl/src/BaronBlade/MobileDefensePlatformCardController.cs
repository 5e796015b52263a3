/*
 * Makes the villain character card immune to all damage while this card is in play; playing it has
 * no immediate effect.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class MobileDefensePlatformCardController : CardController
    {
        public MobileDefensePlatformCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}

        public override void AddTriggers()
        {
            // The predicate matches damage by its target alone, whatever the source or amount.
            this.AddImmuneToDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == this.CharacterCard);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}
