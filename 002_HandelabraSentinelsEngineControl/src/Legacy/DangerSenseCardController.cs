/*
 * Makes the hero's character card immune to any damage whose source is an environment card while
 * this card's triggers are active. Playing it does nothing further.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class DangerSenseCardController : CardController
    {
        public DangerSenseCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }
        public override void AddTriggers()
        {
            AddImmuneToDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard && dealDamage.DamageSource.IsEnvironment);
        }

        public override IEnumerator Play()
        {
            yield break;
        }
    }
}
