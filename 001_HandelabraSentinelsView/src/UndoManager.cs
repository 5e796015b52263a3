using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Undo points are saved games (written by GameSerializer) named by the key
    /// "undo-RRRR-TT-PP-TurnTakerIdentifier-Phase": round, turn taker index, phase index, so keys
    /// sort in the order the points were made. Every client of a multiplayer game makes the same
    /// keys for the same points.
    /// </summary>
    public static class UndoManager
    {
        public class UndoFile
        {
            public UndoFile(string key, Game game)
            {
                Key = key;
                string[] parts = key.Substring(GameConstants.UndoFilenamePrefix.Length).Split('-');
                TurnTaker = game.TurnTakers.FirstOrDefault(tt => tt.Identifier == parts[3]);
                Phase = (Phase)Enum.Parse(typeof(Phase), parts[parts.Length - 1]);
            }

            public string Key { get; private set; }
            public TurnTaker TurnTaker { get; private set; }
            public Phase Phase { get; private set; }
        }

        private static string KeyForTurnPhase(Game game, TurnPhase turnPhase)
        {
            TurnTaker turnTaker = turnPhase.TurnTaker;
            return string.Format("{0}{1:D4}-{2:D2}-{3:D2}-{4}-{5}", GameConstants.UndoFilenamePrefix, game.Round, game.TurnTakers.ToList().IndexOf(turnTaker),
                turnTaker.TurnPhases.ToList().IndexOf(turnPhase), turnTaker.Identifier, turnPhase.Phase);
        }

        /// <summary>
        /// The keys of the undo files on disk, oldest first.
        /// </summary>
        private static IEnumerable<string> AvailableKeys()
        {
            string fileStart = GameSerializer.GetFilePrefix() + GameConstants.SaveGameFilenamePrefix;
            return Directory.GetFiles(Application.persistentDataPath, fileStart + GameConstants.UndoFilenamePrefix + "*" + GameConstants.SaveGameSuffix)
                .Select(path => Path.GetFileNameWithoutExtension(path).Substring(fileStart.Length))
                .OrderBy(key => key, StringComparer.Ordinal)
                .ToList();
        }

        public static IEnumerable<UndoFile> GetAvailableUndoFiles(Game game)
        {
            return AvailableKeys().Select(key => new UndoFile(key, game)).ToList();
        }

        /// <summary>
        /// Saved before a phase where a player acts: the game becomes the continue file and an undo
        /// point for the phase about to run. A play phase gets its undo point from
        /// SaveBeforeUndoFileIfAppropriate instead, since a key ending in PlayCard is restored by
        /// entering the play phase anew.
        /// </summary>
        public static bool SaveUndoFile(Game game)
        {
            bool success = GameSerializer.SaveGame(game, GameConstants.ContinueFilename, true);
            if (game.ActiveTurnPhase.Phase != Phase.PlayCard)
            {
                success &= GameSerializer.SaveGame(game, KeyForTurnPhase(game, game.ActiveTurnPhase), true);
            }
            return success;
        }

        /// <summary>
        /// Saved after a phase has run: when the next phase is a play phase, the game as it stands
        /// now is that play phase's undo point. Returns false only when a save fails.
        /// </summary>
        public static bool SaveBeforeUndoFileIfAppropriate(GameController gameController)
        {
            Game game = gameController.Game;
            TurnPhase next = game.OverrideNextTurnPhase ?? game.FindNextTurnPhase();
            if (next.Phase != Phase.PlayCard)
            {
                return true;
            }
            return GameSerializer.SaveGame(game, KeyForTurnPhase(game, next), true);
        }

        /// <summary>
        /// After the undo point under key is restored, it is the continue file, and the undo points
        /// made after it are deleted.
        /// </summary>
        public static void UpdateContinueAndRemoveFutureUndoFiles(Game game, string key)
        {
            GameSerializer.SaveGame(game, GameConstants.ContinueFilename, true);
            foreach (string laterKey in AvailableKeys().Where(k => string.CompareOrdinal(k, key) > 0))
            {
                GameSerializer.DeleteSaveFilename(laterKey);
            }
        }
    }
}
