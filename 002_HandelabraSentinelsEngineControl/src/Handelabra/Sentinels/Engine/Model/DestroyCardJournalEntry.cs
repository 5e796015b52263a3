/*
 * Records in the game journal that a card was destroyed, together with the card that caused it and
 * the locations it moved from and to. ToString turns the entry into one readable sentence.
 */
using System;
using System.Xml.Serialization;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class DestroyCardJournalEntry : JournalEntry
    {
        public Card Card { get; private set; }

        public Card CardSource { get; private set; }

        public Location OriginalLocation { get; private set; }

        public bool ToBottom { get; private set; }

        public Location PostDestroyLocation { get; private set; }

        public override string ToString()
        {
            // The source and destination parts are left empty when those values are null. For
            // example, Trap destroyed by Blast from the play area to the trash reads "Trap was
            // destroyed by Blast and moved from <play area name> to <trash name>."
            string text = (this.CardSource != null) ? (" by " + this.CardSource.Title) : string.Empty;
            string str = (this.PostDestroyLocation != null) ? (" to " + this.PostDestroyLocation.GetFriendlyName()) : string.Empty;
            return string.Format("{0} was destroyed{1} and moved from {2}{3}.", new object[]
            {
                this.Card.Title,
                text,
                this.OriginalLocation.GetFriendlyName(),
                str
            });
        }

        /// <summary>
        /// The source card comes before the destroyed card in the parameter list, so callers must
        /// keep that order.
        /// </summary>
        public DestroyCardJournalEntry(Journal journal, Card cardSource, Card card, Location originalLocation, Location postDestroyLocation) : base(journal)
        {
            this.CardSource = cardSource;
            this.Card = card;
            this.OriginalLocation = originalLocation;
            this.PostDestroyLocation = postDestroyLocation;
        }
    }
}
