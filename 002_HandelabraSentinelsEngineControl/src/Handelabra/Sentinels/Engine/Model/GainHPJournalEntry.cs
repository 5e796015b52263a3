/*
 * A serializable journal record of one HP gain, holding the source card, target card and amount,
 * set only by the constructor; ToString builds a sentence from both card titles.
 */
using System;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
	public class GainHPJournalEntry : JournalEntry
	{
		public GainHPJournalEntry(Journal journal, Card sourceCard, Card targetCard, int amount) : base(journal)
		{
			SourceCard = sourceCard;
			TargetCard = targetCard;
			Amount = amount;
		}
		public int Amount { get; private set; }
		public Card SourceCard { get; private set; }
		public Card TargetCard { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} caused {1} to gain {2} HP.", SourceCard.Title, TargetCard.Title, Amount);
		}
	}
}
