/*
 * Journal entry that copies journal.Game when it is constructed. The copy is cast with as, so
 * GameCopy is null whenever Copy returns something other than a Game.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class GameStateJournalEntry : JournalEntry
    {
        public GameStateJournalEntry(Journal journal) : base(journal)
        {
            GameCopy = journal.Game.Copy(new[] { journal.GetType() })as Game;
        }

        public Game GameCopy { get; private set; } 

        public override string ToString()
        {
            return string.Format("The game state was recorded.");
        }
    }
}
