using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	/// <summary>
	/// Tool card. Its type change applies to every hit from the character card, including the melee
	/// power and Charge.
	/// </summary>
	public class TireIronCardController : ToolCardController
    {
        public TireIronCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        { }

        public override void AddTriggers()
        {
            // Damage dealt by Mr. Fixer is projectile damage.
            base.AddChangeDamageTypeTrigger((DealDamageAction dd) => dd.DamageSource == this.CharacterCard, DamageType.Projectile);
            
            // Mr. Fixer destroys any target that would be reduced to 2 or fewer hit points.
            this.AddTrigger(delegate (DealDamageAction dd)
            {
                // Runs only in preview mode. A 5 HP target taking 3 damage would end at 2 and
                // qualifies. Damage that would take the target to 0 or below is excluded, because
                // the hit destroys it anyway.
                return
                    // preview mode
                    base.GameController.PreviewMode &&
                    // damage source is Mr. Fixer
                    dd.DamageSource == this.CharacterCard &&
                    // target would be reduced to 2 or fewer HP
                    (dd.Target.HitPoints.Value - dd.Amount) <= 2 &&
                    // doesn't kill target outright
                    (dd.Target.HitPoints.Value - dd.Amount) > 0;    
            }, (DealDamageAction dd) => base.DestroyCard(dd.Target), TriggerType.DestroyCard, TriggerTiming.Before);

            // Mr. Fixer destroys any target that is reduced to 2 or fewer hit points.
            this.AddTrigger(delegate (DealDamageAction dd)
            {
                // The HasValue check skips cards without hit points. Cards already marked for
                // destruction are skipped so they are not destroyed twice. A 4 HP target taking 2
                // damage ends at 2 and is destroyed.
                return 
                    // damage source is Mr. Fixer
                    dd.DamageSource == this.CharacterCard && 
                    // damage is dealt
                    dd.DidDealDamage &&
                    // did reduce it to 2 or fewer hit points
                    dd.Target.HitPoints.HasValue && 
                    dd.Target.HitPoints.Value <= 2 &&
                    // target is not already going to be destroyed
                    !this.WillBeDestroyed(dd.Target);
            }, (DealDamageAction dd) => base.DestroyCard(dd.Target, false, null, Card.Title + " destroys " + dd.Target.Title + "!"), TriggerType.DestroyCard, TriggerTiming.After);
        }
    }
}
