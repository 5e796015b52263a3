/*
 * Redirects damage aimed at the hero's character card onto this card, through the trigger
 * registered in AddTriggers; playing the card adds no effect of its own beyond yielding once.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
    public class DecoyProjectionCardController : CardController
    {
        public DecoyProjectionCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            base.AddRedirectDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard, Card, false);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}
