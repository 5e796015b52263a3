/*
 * Records in the journal that a card's maximum HP was set to a new value, keeping the card, the
 * amount and whether its current HP was set too, and gives a readable message.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable()]
    public class ChangeMaximumHPJournalEntry : JournalEntry
    {
        public ChangeMaximumHPJournalEntry(Journal journal, Card targetCard, int amount, bool alsoSetHP) : base(journal)
        {
            TargetCard = targetCard;
            Amount = amount;
            AlsoSetHP = alsoSetHP;
        }
        public bool AlsoSetHP { get; private set; }
        public int Amount { get; private set; }
        public Card TargetCard { get; private set; }

        public override string ToString()
        {
            // The message reports only the card and the new amount; AlsoSetHP is kept on the entry
            // but not shown.
            return string.Format("The maximum HP of {0} changed to {1} HP.", TargetCard.Title, Amount);
        }
    }
}
