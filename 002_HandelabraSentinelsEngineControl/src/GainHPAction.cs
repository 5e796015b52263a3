/*
 * Carries one hit point gain from construction to resolution. GameController.GainHP builds it and
 * passes it to DoAction. The DoActionOnSuccess override applies Amount to HpGainer and records the
 * real change in AmountActuallyGained.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A target gains HP. Triggers before the action may change Amount; the gain is capped at the
    /// target's maximum, and AmountActuallyGained says how much it really gained.
    /// </summary>
    public class GainHPAction : GameAction
    {
        public GainHPAction(GameController gameController, Card hpGainer, int? amount, IEnumerable<IDecision> decisionSources = null)
            : base(gameController)
        {
            this.HpGainer = hpGainer;
            // A null amount becomes 0, which DoActionOnSuccess treats as no gain.
            this.Amount = amount.HasValue ? amount.Value : 0;
            this.DecisionSources = decisionSources;
        }

        public GainHPAction(CardSource cardSource, Card hpGainer, int? amount, IEnumerable<IDecision> decisionSources = null)
            : this(cardSource.GameController, hpGainer, amount, decisionSources)
        {
            this.CardSource = cardSource;
        }

        public Card HpGainer { get; set; }

        public int Amount { get; set; }

        /// <summary>
        /// Stays 0 unless a gain is applied. Callers that keep the action, such as through GainHP's
        /// storedResults, read it after the action has run.
        /// </summary>
        public int AmountActuallyGained { get; private set; }

        public override string ToString()
        {
            return string.Format("[GainHPAction: Source={0}, HpGainer={1}, Amount={2}]", SourceString, HpGainer, Amount);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // A null gainer, a card that is not a target, or an amount of zero or less changes
            // nothing.
            if (HpGainer != null && HpGainer.IsTarget && Amount > 0)
            {
                int before = HpGainer.HitPoints.Value;
                // With no card source, the gainer counts as its own source.
                Card source = CardSource != null ? CardSource.Card : HpGainer;
                HpGainer.GainHP(source, Amount);
                // Measured from hit points rather than copied from Amount, so a limited gain is
                // reported as it happened: at 8 HP with a maximum of 10, Amount 5 records 10 - 8 =
                // 2.
                AmountActuallyGained = HpGainer.HitPoints.Value - before;
                Log.Debug(LogName.ResolvedAction, string.Format("{0} causes {1} to gain {2} HP.", SourceString, HpGainer.Title, AmountActuallyGained));
            }
            yield return null;
        }
    }
}
