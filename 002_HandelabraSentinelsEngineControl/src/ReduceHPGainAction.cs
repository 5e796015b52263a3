/*
 * A game action that lowers the amount of a GainHPAction it holds a reference to, by writing a new
 * Amount into that action. The real and the pretend paths make the same change to the same
 * GainHPAction and differ only in log channel and text, so the lowered amount is what the
 * referenced heal carries afterward.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class ReduceHPGainAction : GameAction
    {
        public ReduceHPGainAction(GameController gameController, GainHPAction gainHPAction, int amountToReduce) : base(gameController)
        {
            GainHPAction = gainHPAction;
            AmountToReduce = amountToReduce;
        }

        /// <summary>
        /// Takes the GameController from the card source, then records that source on the action.
        /// </summary>
        public ReduceHPGainAction(CardSource cardSource, GainHPAction gainHPAction, int amountToReduce) : this(cardSource.GameController, gainHPAction, amountToReduce)
        {
            base.CardSource = cardSource;
        }

        public int AmountToReduce { get; set; }
        public GainHPAction GainHPAction { get; set; }

        public override string ToString()
        {
            return string.Format("[ReduceHPGainAction: GainHPAction={0}, AmountToReduce={1}]", GainHPAction, AmountToReduce);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // Subtracts from whatever Amount holds now: a gain of 5 reduced by 2 becomes 3, and a
            // second reduction of 1 on the same action leaves 2.
            GainHPAction.Amount = GainHPAction.Amount - AmountToReduce;
            Log.Debug(LogName.ResolvedAction, string.Format("{0} reduces the HP gained by {1} by {2}.", SourceString, GainHPAction.HpGainer.Title, AmountToReduce));
            yield return null;
        }

        protected override IEnumerator DoPretendAction()
        {
            // Pretend resolution also changes the referenced GainHPAction, not a copy.
            GainHPAction.Amount = GainHPAction.Amount - AmountToReduce;
            Log.Debug(LogName.Pretend, string.Format("PRETEND: {0} reduces the HP gained by {1} by {2}.", SourceString, GainHPAction.HpGainer.Title, AmountToReduce));
            yield return null;
        }
    }
}
