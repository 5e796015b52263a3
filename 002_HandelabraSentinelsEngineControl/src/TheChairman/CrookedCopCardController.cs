/*
 * Card effect that reduces damage dealt to The Chairman, The Operative, or any Underboss by 1. The
 * first two are identified through the properties of the base class.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.PlagueRat;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
    public class CrookedCopCardController : ChairmanOperativeCardController
    {
        public CrookedCopCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The condition runs for each damage action, so The Operative is looked up again every
        /// time damage is dealt.
        /// </summary>
        public override void AddTriggers()
        {
            //Reduce damage dealt to The Chairman, The Operative, or an Underboss by 1.
            base.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == this.TheChairmanCharacterCard || dd.Target == this.TheOperativeCharacterCard || dd.Target.IsUnderboss, 1);
        }
    }
}
