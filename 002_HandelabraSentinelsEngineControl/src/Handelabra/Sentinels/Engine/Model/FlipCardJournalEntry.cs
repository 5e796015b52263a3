using System;

namespace Handelabra.Sentinels.Engine.Model
{
	/// <summary>
	/// Records one card being flipped, and the card that caused the flip.
	/// </summary>
	[Serializable]
	public class FlipCardJournalEntry : JournalEntry
	{
		public FlipCardJournalEntry(Journal journal, Card card, Card cardSource)
			: base(journal)
		{
			Card = card;
			CardSource = cardSource;
		}

		public Card Card { get; private set; }
		public Card CardSource { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} was flipped.", Card.Title);
		}
	}
}
