using System;

namespace Handelabra.Sentinels.Engine.Model
{
	/// <summary>
	/// Records one instance of damage dealt, with the card that caused it and how often it was
	/// redirected on the way.
	/// </summary>
	[Serializable]
	public class DealDamageJournalEntry : JournalEntry
	{
		public DealDamageJournalEntry(Journal journal, Card sourceCard, Card targetCard, int amount, DamageType damageType, Card cardThatCausedDamageToOccur, int numberOfTimesRedirected)
			: base(journal)
		{
			SourceCard = sourceCard;
			TargetCard = targetCard;
			Amount = amount;
			DamageType = damageType;
			CardThatCausedDamageToOccur = cardThatCausedDamageToOccur;
			NumberOfTimesRedirected = numberOfTimesRedirected;
		}

		public int Amount { get; private set; }
		public Card CardThatCausedDamageToOccur { get; private set; }
		public DamageType DamageType { get; private set; }
		public int NumberOfTimesRedirected { get; private set; }
		public Card SourceCard { get; private set; }
		public Card TargetCard { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} dealt {1} {2} damage to {3}.", SourceCard.Title, Amount, DamageType, TargetCard.Title);
		}
	}
}
