/*
 * Serializable journal record of one ability activation. It holds the card whose text ran, the
 * ability key and index, and the card that caused the activation. ToString turns it into a
 * sentence naming the owner, the key and the card title.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class ActivateAbilityJournalEntry : JournalEntry
    {
        public Card CardWithAbility { get; private set; }

        public string AbilityKey { get; private set; }

        public int AbilityIndex { get; private set; }

        public Card CardSource { get; private set; }

        public ActivateAbilityJournalEntry(Journal journal, Card cardWithAbility, string abilityKey, int abilityIndex, Card cardSource)
            : base(journal)
        {
            CardWithAbility = cardWithAbility;
            AbilityKey = abilityKey;
            AbilityIndex = abilityIndex;
            CardSource = cardSource;
        }

        public override string ToString()
        {
            // Reads Owner.Name and Title from CardWithAbility, so a null CardWithAbility makes
            // this throw.
            return string.Format("{0} activated the \"{1}\" ability on {2}.", this.CardWithAbility.Owner.Name, this.AbilityKey, this.CardWithAbility.Title);
        }
    }
}
