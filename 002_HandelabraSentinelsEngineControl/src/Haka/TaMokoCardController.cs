/*
 * Reduces every damage dealt to Haka's character card by 1 through a single trigger. Playing the
 * card does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class TaMokoCardController : CardController
    {
        public TaMokoCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // For example, 3 damage aimed at Haka becomes 2.
            AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard, 1);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}
