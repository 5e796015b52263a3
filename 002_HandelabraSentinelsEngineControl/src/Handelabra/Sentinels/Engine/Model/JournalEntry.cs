/*
 * Base journal record that copies the game's round and active turn phase from its journal when it
 * is constructed.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class JournalEntry
    {
        public JournalEntry(Journal journal)
        {
            Journal = journal;
            Round = journal.Game.Round;
            TurnPhase = journal.Game.ActiveTurnPhase;
        }

        public Journal Journal { get; private set; }

        public int Round { get; private set; }

        public TurnPhase TurnPhase { get; private set; }

    }
}
