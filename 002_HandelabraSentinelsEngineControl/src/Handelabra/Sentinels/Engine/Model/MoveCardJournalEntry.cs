/*
 * Records one card move in the journal: which card moved, which card caused it, where it came from
 * and went, whether it went to the bottom and which turn taker was responsible. It also renders
 * the move as a sentence.
 */
using System;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
	public class MoveCardJournalEntry : JournalEntry
	{            
		public MoveCardJournalEntry(Journal journal, Card cardSource, Card card, Location fromLocation, Location toLocation, bool toBottom, TurnTaker responsibleTurnTaker)
			: base(journal)
		{
			CardSource = cardSource;
			Card = card;
			FromLocation = fromLocation;
			ToLocation = toLocation;
			ToBottom = toBottom;
			ResponsibleTurnTaker = responsibleTurnTaker;
		}

		public Card Card { get; private set; }
		public Card CardSource { get; private set; }
		public Location FromLocation { get; private set; }
		public bool ToBottom { get; private set; }
		public Location ToLocation { get; private set; }
		public TurnTaker ResponsibleTurnTaker { get; private set; }

		/// <summary>
		/// Counts only moves into a trash from a hand, deck or revealed area. A move from deck to
		/// trash is a discard; a move from play area to trash is not.
		/// </summary>
		public bool WasDiscarded
		{
			get
			{
				return ToLocation.IsTrash && (FromLocation.IsHand || FromLocation.IsDeck || FromLocation.IsRevealed);
			}
		}

		public override string ToString()
		{
			string preposition = string.Empty;
			// Top or bottom is named only for deck and trash destinations, giving for example "the
			// bottom of " followed by the location's name.
			if (ToLocation.IsDeck || ToLocation.IsTrash)
			{
				preposition = "the " + (ToBottom ? "bottom" : "top") + " of ";
			}

			// A null responsible turn taker is reported as "GameController".
			string responsibleTurnTakerName = "GameController";
			if (ResponsibleTurnTaker != null)
			{
				responsibleTurnTakerName = ResponsibleTurnTaker.Name;
			}

			return String.Format("{0} was moved from {1} to {2}{3} by {4}.", Card.Title, FromLocation.GetFriendlyName(), preposition, ToLocation.GetFriendlyName(), responsibleTurnTakerName);
		}
	}
}
