/*
 * Journal entry recording a played card and the turn taker responsible for it; its text names the
 * card's owner, not ResponsibleTurnTaker.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
	public class PlayCardJournalEntry : JournalEntry
	{
		public PlayCardJournalEntry(Journal journal, Card cardPlayed, TurnTaker responsibleTurnTaker) : base(journal)
		{
			CardPlayed = cardPlayed;
			ResponsibleTurnTaker = responsibleTurnTaker;
		}

		public Card CardPlayed { get; private set; }
		public TurnTaker ResponsibleTurnTaker { get; private set; }

		public override string ToString ()
		{
			return string.Format ("{0} played {1}.", this.CardPlayed.Owner.Name, this.CardPlayed.Title);
		}
	}
}
