/*
 * Defines a game action that sets a card's HP to a fixed amount instead of adding to or
 * subtracting from it. When the action succeeds, it applies the new value, records it in the game
 * journal and writes a log line.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine
{
    public class SetHPAction : GameAction
    {
        public SetHPAction(GameController gameController, Card hpGainer, int amount) : base(gameController)
        {
            this.HpGainer = hpGainer;
            this.Amount = amount;
        }

        /// <summary>
        /// Also stores the card source, whose card the journal names as the cause of the change.
        /// </summary>
        public SetHPAction(CardSource cardSource, Card hpGainer, int amount) : this(cardSource.GameController, hpGainer, amount)
        {
            this.CardSource = cardSource;
        }

        public int Amount { get; set; }

        public Card HpGainer { get; set; }

        protected override IEnumerator DoActionOnSuccess()
        {
            this.HpGainer.SetHitPoints(this.Amount);
            // Without a card source, the journal entry is recorded with no causing card.
            Card card = this.CardSource != null ? this.CardSource.Card : (Card)null;
            this.GameController.Game.Journal.RecordSetHP(this.HpGainer, this.Amount, card);
            Log.Debug(LogName.ResolvedAction, string.Format("{0} caused {1}'s HP to be set to {2}.", (object)this.SourceString, (object)this.HpGainer.Title, (object)this.Amount));
            yield return null;
        }
    }
}
