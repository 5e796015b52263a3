/*
 * Records in the game journal that a string key was stored on a card, optionally with a boolean
 * value, and renders the card title, key and value as text.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class CardPropertiesJournalEntry : JournalEntry
    {
        public CardPropertiesJournalEntry(Journal journal, Card card, string key, bool? boolValue = null) : base(journal)
        {
            Card = card;
            Key = key;
            BoolValue = boolValue;
        }

        public Card Card { get; private set; }

        public string Key { get; private set; }

        /// <summary>
        /// Stays null when the constructor gets no boolean, and ToString then prints nothing after
        /// "boolValue:".
        /// </summary>
        public bool? BoolValue { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} stored key: {1} boolValue: {2}",
                Card.Title, Key, BoolValue);
        }
    }
}
