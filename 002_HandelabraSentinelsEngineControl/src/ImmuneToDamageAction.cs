/*
 * Modifies a pending DealDamageAction so it deals no damage, by setting its Amount to 0 and
 * clearing CanDealDamage.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class ImmuneToDamageAction : ModifyDealDamageAction
    {
        public ImmuneToDamageAction(GameController gameController, DealDamageAction dealDamageAction)
            : base(gameController, dealDamageAction)
        {

        }

        public ImmuneToDamageAction(CardSource cardSource, DealDamageAction dealDamageAction)
            : this(cardSource.GameController, dealDamageAction)
        {
            this.CardSource = cardSource;
        }

        public override string ToString()
        {
            return $"[ImmuneToDamageAction: DealDamageAction={this.DealDamageAction}]";
        }

        /// <summary>
        /// Both fields are changed directly on the damage action this modifier wraps, so later
        /// steps that read that action see the change.
        /// </summary>
        protected override IEnumerator DoActionOnSuccess()
        {
            // For dynamic damage this goes through the Amount setter, which stores an adjustment
            // that cancels the current function value.
            this.DealDamageAction.Amount = 0;
            this.DealDamageAction.CanDealDamage = false;
            Log.Debug(LogName.ResolvedAction, $"{this.SourceString} made {this.DealDamageAction.Target.Title} immune to damage.");
            yield return null;
        }

        /// <summary>
        /// Makes the same changes as real resolution so that pretend damage calculations see a zero
        /// result, and writes an extra calculation log line.
        /// </summary>
        protected override IEnumerator DoPretendAction()
        {
            this.DealDamageAction.Amount = 0;
            this.DealDamageAction.CanDealDamage = false;

            Log.Debug(LogName.Pretend, $"PRETEND: {this.SourceString} made {this.DealDamageAction.Target.Title} immune to damage.");
            Log.Debug(LogName.MegaComputer, $"Damage Calculation: {this.SourceString} would make {this.DealDamageAction.Target.Title} immune to damage.");
            yield return null;
        }
    }
}
