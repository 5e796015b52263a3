/*
 * Records one use of a card's power in the game journal: the card carrying the power, the power's
 * index on it, the uses left, the card that contributed it and the hero who used it, all fixed at
 * construction. ToString turns these into a readable sentence and writes "null" for a missing user
 * or card.
 */
using System;
using System.Diagnostics.Contracts;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class UsePowerJournalEntry : JournalEntry
    {
        public UsePowerJournalEntry(Journal journal, Card card, int powerIndex, int numberOfUses, Card cardSource, HeroTurnTaker powerUser) : base(journal)
        {
            CardWithPower = card;
            PowerIndex = powerIndex;
            NumberOfUses = numberOfUses;
            CardSource = cardSource;
            PowerUser = powerUser;
        }

        public Card CardWithPower { get; private set; }
        public int PowerIndex { get; private set; }
        public int NumberOfUses { get; private set; }
        public Card CardSource { get; private set; }
        public HeroTurnTaker PowerUser { get; private set; }

        public override string ToString()
        {
            // The "contributed by" phrase appears only when a source card exists and is not the
            // card with the power; otherwise the empty string gives "Name used the power on Title
            // at index 0." with no extra words.
            string cardSource = CardSource != null && CardWithPower != CardSource ? "contributed by " + CardSource.Title + " " : string.Empty;
            string powerUser = PowerUser == null ? "null" : PowerUser.Name;
            string cardWithPower = CardWithPower == null ? "null" : CardWithPower.Title;
			return String.Format("{0} used the power on {1} " + cardSource + "at index {2}.", powerUser, cardWithPower, PowerIndex);
        }
    }
}
