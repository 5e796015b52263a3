/*
 * Records in the game journal that a hero drew a particular card. It stores the hero turn taker
 * and the card, and renders them as the hero's name followed by "drew" and the card's title.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    #region Hero

    [Serializable]
    public class DrawCardJournalEntry : JournalEntry
    {
        public DrawCardJournalEntry(Journal journal, HeroTurnTaker hero, Card card)
            : base(journal)
        {
            this.Hero = hero;
            this.Card = card;
        }

        public Card Card { get; private set; }

        public HeroTurnTaker Hero { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} drew {1}.", this.Hero.Name, this.Card.Title);
        }
    }
    #endregion Hero
}
