/*
 * Records in the journal that one card set another card's HP to a given amount.
 */
using System;
namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
	public class SetHPJournalEntry : JournalEntry
	{
		public Card Card { get; private set; }
		public Card CardSource { get; private set; }
		public int Amount { get; private set; }
		public SetHPJournalEntry(Journal journal, Card card, int amount, Card cardSource) : base(journal)
		{
			this.CardSource = cardSource;
			this.Card = card;
			this.Amount = amount;
		}
		/// <summary>
		/// Card and CardSource must both be non-null here, because their titles are read directly.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} set {1}'s HP to {2}.", this.CardSource.Title, this.Card.Title, this.Amount);
		}
	}
}
