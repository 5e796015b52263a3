/*
 * Moves a pending DealDamageAction onto a different card by overwriting its Target. The real and
 * pretend paths make the same assignment; the pretend path logs to Pretend and MegaComputer
 * instead of ResolvedAction. It adds no redundancy rule and keeps the base card-affects-card
 * check, which reads whatever Target holds at the time it is called.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class RedirectDamageAction : ModifyDealDamageAction
    {
        public Card NewTarget { get; private set; }

        public RedirectDamageAction(GameController gameController, DealDamageAction dealDamageAction, Card newTarget)
                : base(gameController, dealDamageAction)
        {
            this.NewTarget = newTarget;
        }

        public RedirectDamageAction(CardSource cardSource, DealDamageAction dealDamageAction, Card newTarget)
                : this(cardSource.GameController, dealDamageAction, newTarget)
        {
            this.CardSource = cardSource;
        }

        public override string ToString()
        {
            return string.Format("[RedirectDamageAction: DealDamageAction={0}, NewTarget={1}]", this.DealDamageAction, this.NewTarget);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // The log is written before the assignment so the message still names the original
            // target; swapping the two lines would print the new target twice. Both Target and
            // NewTarget are read for their titles here, so both must be non-null.
            Log.Debug(LogName.ResolvedAction, string.Format("{0} redirects the damage dealt from {1} to {2}.", this.SourceString, this.DealDamageAction.Target.Title, this.NewTarget.Title));
            this.DealDamageAction.Target = this.NewTarget;
            yield return null;
            yield break;
        }

        protected override IEnumerator DoPretendAction()
        {
            Log.Debug(LogName.Pretend, string.Format("PRETEND: {0} redirects the damage dealt from {1} to {2}.", this.SourceString, this.DealDamageAction.Target.Title, this.NewTarget.Title));
            Log.Debug(LogName.MegaComputer, string.Format("Damage Calculation: {0} would redirect the damage dealt from {1} to {2}.", this.SourceString, this.DealDamageAction.Target.Title, this.NewTarget.Title));
            this.DealDamageAction.Target = this.NewTarget;
            yield return null;
            yield break;
        }
    }
}
