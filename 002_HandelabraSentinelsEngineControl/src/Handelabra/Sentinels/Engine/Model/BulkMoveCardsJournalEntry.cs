/*
 * Stores a journal record of several cards moved together from one location to another, keeping
 * the cards and both locations as properties set only by the constructor.
 */
using System;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Model
{
	/// <summary>
	/// Records several cards moved together from one location to another.
	/// </summary>
	[Serializable]
	public class BulkMoveCardsJournalEntry : JournalEntry
	{
		public BulkMoveCardsJournalEntry(Journal journal, IEnumerable<Card> cards, Location fromLocation, Location toLocation)
			: base(journal)
		{
			// Copies the cards into a new list, so later changes to the caller's collection leave
			// the recorded cards unchanged.
			Cards = new List<Card>(cards);
			FromLocation = fromLocation;
			ToLocation = toLocation;
		}

		public IEnumerable<Card> Cards { get; private set; }
		public Location FromLocation { get; private set; }
		public Location ToLocation { get; private set; }
	}
}
