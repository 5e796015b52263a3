/*
 * Raises the HP that a given GainHPAction will grant by adding a fixed amount straight to its
 * Amount. The increase is applied and logged the same way whether the engine resolves the action
 * for real or in pretend mode.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class IncreaseHPGainAction : GameAction
    {
        public IncreaseHPGainAction(GameController gameController, GainHPAction gainHPAction, int amountToIncrease)
            : base(gameController)
        {
            this.GainHPAction = gainHPAction;
            this.AmountToIncrease = amountToIncrease;
        }

        /// <summary>
        /// Takes the GameController from the card source, then also keeps the card source itself as
        /// CardSource.
        /// </summary>
        public IncreaseHPGainAction(CardSource cardSource, GainHPAction gainHPAction, int amountToIncrease)
            : this(cardSource.GameController, gainHPAction, amountToIncrease)
        {
            this.CardSource = cardSource;
        }

        public int AmountToIncrease { get; set; }

        public GainHPAction GainHPAction { get; set; }

        public override string ToString()
        {
            return String.Format("[IncreaseHPGainAction: GainHPAction={0}, AmountToIncrease={1}]", this.GainHPAction, this.AmountToIncrease);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // Changes the referenced GainHPAction in place, so it only takes effect if that action
            // has not yet resolved; for example, an Amount of 3 with AmountToIncrease 2 becomes 5.
            this.GainHPAction.Amount += this.AmountToIncrease;
            Log.Debug(LogName.ResolvedAction, String.Format("{0} increases the HP gained by {1} by {2}.", SourceString, this.GainHPAction.HpGainer.Title, this.AmountToIncrease));

            yield return null;
        }

        protected override IEnumerator DoPretendAction()
        {
            // Pretend mode makes the same change to the same GainHPAction and differs only in the
            // log channel and message.
            this.GainHPAction.Amount += this.AmountToIncrease;
            Log.Debug(LogName.Pretend, String.Format("PRETEND: {0} increases the HP gained by {1} by {2}.", SourceString, this.GainHPAction.HpGainer.Title, this.AmountToIncrease));

            yield return null;
        }
    }
}
