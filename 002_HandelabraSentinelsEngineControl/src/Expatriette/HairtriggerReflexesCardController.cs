/*
 * An ongoing card that makes the hero's character card react whenever a target that is not a hero
 * enters play, dealing it 1 projectile damage after it arrives.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class HairtriggerReflexesCardController : CardController
    {
        public HairtriggerReflexesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The trigger fires after the target has entered play, so the new card is already a
            // valid target for the damage response.
            base.AddTrigger<TargetEntersPlayAction>((TargetEntersPlayAction p) => !p.TargetEnteringPlay.IsHero, delegate (TargetEntersPlayAction p)
            {
                return DealDamage(base.CharacterCard, p.TargetEnteringPlay, 1, DamageType.Projectile, false, true);
            }, TriggerType.DealDamage, TriggerTiming.After);
        }
    }
}
