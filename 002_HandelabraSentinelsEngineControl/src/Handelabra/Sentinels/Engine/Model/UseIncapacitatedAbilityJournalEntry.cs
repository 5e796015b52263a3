using System;

namespace Handelabra.Sentinels.Engine.Model
{
	/// <summary>
	/// Records one use of an incapacitated ability of a hero character card.
	/// </summary>
	[Serializable]
	public class UseIncapacitatedAbilityJournalEntry : JournalEntry
	{
		public UseIncapacitatedAbilityJournalEntry(Journal journal, Card cardWithAbility, int abilityIndex)
			: base(journal)
		{
			CardWithAbility = cardWithAbility;
			AbilityIndex = abilityIndex;
		}

		public int AbilityIndex { get; private set; }
		public Card CardWithAbility { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} used incapacitated ability {1}.", CardWithAbility.Title, AbilityIndex);
		}
	}
}
