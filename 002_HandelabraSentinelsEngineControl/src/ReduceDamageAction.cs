/*
 * Lowers the amount of a pending DealDamageAction by subtracting from the shared action's Amount,
 * unless that damage is flagged irreducible. In the irreducible case nothing changes and the
 * action marks itself unsuccessful, on the real and pretend paths alike. A reduction of zero is
 * reported as redundant. The pretend path makes the same subtraction and posts to the Pretend and
 * MegaComputer logs.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class ReduceDamageAction : ModifyDealDamageAction
    {
        public int AmountToReduce { get; private set; }

        public override bool IsRedundant
        {
            get
            {
                return this.AmountToReduce == 0;
            }
        }

        public ReduceDamageAction(GameController gameController, DealDamageAction dealDamageAction, int amountToReduce)
                : base(gameController, dealDamageAction)
        {
            this.AmountToReduce = amountToReduce;
        }

        public ReduceDamageAction(CardSource cardSource, DealDamageAction dealDamageAction, int amountToReduce)
                : this(cardSource.GameController, dealDamageAction, amountToReduce)
        {
            this.CardSource = cardSource;
        }

        public override string ToString()
        {
            return string.Format("[ReduceDamageAction: DealDamageAction={0}, AmountToReduce={1}]", this.DealDamageAction, this.AmountToReduce);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // Irreducible damage blocks the whole reduction, not just part of it. Amount is left
            // untouched and IsSuccessful is set false, so the action reports failure.
            if (!this.DealDamageAction.IsIrreducible)
            {
                // No floor is applied here: 4 reduced by 1 gives 3, and 1 reduced by 3 gives -2.
                this.DealDamageAction.Amount -= this.AmountToReduce;
                // DamageSource is read with ?. so damage with no source formats as an empty name.
                // Target.Title is read directly and needs a target.
                Log.Debug(LogName.ResolvedAction, string.Format("{0} reduces the damage dealt to {1} by {2} by {3}.", new object[]{this.SourceString, this.DealDamageAction.Target.Title, this.DealDamageAction.DamageSource?.Title, this.AmountToReduce}));
            }
            else
            {
                Log.Debug(LogName.ResolvedAction, string.Format("{0} cannot reduce the damage, because it is irreducible.", this.SourceString));
                this.IsSuccessful = false;
            }
            yield return null;
            yield break;
        }

        protected override IEnumerator DoPretendAction()
        {
            if (!this.DealDamageAction.IsIrreducible)
            {
                this.DealDamageAction.Amount -= this.AmountToReduce;
                Log.Debug(LogName.Pretend, string.Format("PRETEND: {0} reduces the damage dealt to {1} by {2} by {3}.", new object[]{this.SourceString, this.DealDamageAction.Target.Title, this.DealDamageAction.DamageSource?.Title, this.AmountToReduce}));
                Log.Debug(LogName.MegaComputer, string.Format("Damage Calculation: {0} would reduce the damage dealt to {1} by {2} by {3}.", new object[]{this.SourceString, this.DealDamageAction.Target.Title, this.DealDamageAction.DamageSource?.Title, this.AmountToReduce}));
            }
            else
            {
                Log.Debug(LogName.Pretend, string.Format("PRETEND: {0} cannot reduce the damage, because it is irreducible.", this.SourceString));
                Log.Debug(LogName.MegaComputer, string.Format("Damage Calculation: {0} would not reduce the damage, because it is irreducible.", this.SourceString));
                // The pretend path marks failure too, so its outcome for irreducible damage
                // matches the real path.
                this.IsSuccessful = false;
            }
            yield return null;
            yield break;
        }
    }
}
