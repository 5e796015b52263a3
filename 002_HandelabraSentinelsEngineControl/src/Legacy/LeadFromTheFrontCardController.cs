/*
 * Shields a hero's other targets from villain damage by redirecting it to this hero's character
 * card.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class LeadFromTheFrontCardController : CardController
    {
        public LeadFromTheFrontCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Only damage to a hero target other than the character card, coming from a villain
            // source, is redirected.
            AddRedirectDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target.IsHero && dealDamage.Target != CharacterCard && dealDamage.DamageSource.IsVillain, CharacterCard, true);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}
