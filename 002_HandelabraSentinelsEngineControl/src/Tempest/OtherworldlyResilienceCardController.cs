/*
 * Reduces every damage dealt to the character card by 1 through a trigger. Playing the card has no
 * other effect.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
    public class OtherworldlyResilienceCardController : CardController
    {
        public OtherworldlyResilienceCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // For example, 4 damage aimed at the character card becomes 3.
            AddReduceDamageTrigger((DealDamageAction d) => d.Target == base.CharacterCard, 1, null);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}
