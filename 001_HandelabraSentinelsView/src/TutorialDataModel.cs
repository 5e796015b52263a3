/*
 * Reads a tutorial script from JSON into rounds of scripted turns, then answers the game view's
 * questions about it: whether the tutorial has ended, which popups belong to a phase, and which
 * decisions or special-action events are scripted right now. Every lookup first goes through
 * FindTurnForTurnPhase. That method indexes the outer list by round number and picks the turn
 * whose identifier matches the active turn taker. When no turn matches, HasTutorialEnded reports
 * the end and the other lookups return empty lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class TutorialDataModel
    {
        [NonSerialized]
        private List<List<TutorialTurn>> _rounds = new List<List<TutorialTurn>>();

        public TutorialDataModel(string jsonText)
        {
            // Any parse failure is logged and swallowed. Rounds finished before the failure stay
            // in _rounds, a half-read round is dropped, and PregamePopup stays null if the failure
            // came first.
            try
            {
                Boomlagoon.JSON.JSONObject root = Boomlagoon.JSON.JSONObject.Parse(jsonText);
                var rounds = root.GetArray("rounds");
                foreach (var roundValue in rounds)
                {
                    var round = roundValue.Array;
                    var turns = new List<TutorialTurn>();
                    foreach (var turnValue in round)
                    {
                        TutorialTurn turn = new TutorialTurn(turnValue.Obj);
                        turns.Add(turn);
                    }
                    _rounds.Add(turns);
                }

                // This is read only after all rounds parse, so a bad round also leaves
                // PregamePopup null.
                var pregamePopupObject = root.GetObject("pregamePopup");
                PregamePopup = new TutorialPopup(pregamePopupObject);
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        public TutorialPopup PregamePopup { get; private set; }

        public bool HasTutorialEnded(TurnPhase turnPhase, int round)
        {
            TutorialTurn turn = FindTurnForTurnPhase(turnPhase, round);
            // The end is reached when no turn matches. With a two-round script, round 2 fails the
            // Count check and ends it; so does a round with no turn for the current turn taker.
            bool hasEnded = turn == null;
            return hasEnded;
        }

        public IEnumerable<TutorialPopup> FindPopupsForTurnPhase(TurnPhase turnPhase, int round, bool beforeTransition)
        {
            TutorialTurn turn = FindTurnForTurnPhase(turnPhase, round);
            if (turn != null)
            {
                // A null turn phase becomes Phase.Undefined, matching the round's first turn,
                // which is what FindTurnForTurnPhase returns for null.
                Phase phase = turnPhase == null ? Phase.Undefined : turnPhase.Phase;
                TutorialPhase tutorialPhase = turn.FindPhase(phase, beforeTransition);
                if (tutorialPhase != null)
                {
                    return tutorialPhase.Popups;
                }
            }

            return new List<TutorialPopup>();
        }

        public TutorialTurn FindTurnForTurnPhase(TurnPhase turnPhase, int round)
        {
            if (round < _rounds.Count)
            {
                var turns = _rounds[round];
                if (turnPhase == null)
                {
                    return turns.FirstOrDefault();
                }
                // If two turns share an identifier, only the first in the round is ever found.
                return turns.FirstOrDefault(t => t.Identifier == turnPhase.TurnTaker.Identifier);
            }

            return null;
        }

        public IEnumerable<TutorialDecision> FindDecisions(Game game, IDecision decision)
        {
            // Both lookups read the game's current round and active turn phase, so they follow the
            // game state at call time.
            TutorialTurn turn = FindTurnForTurnPhase(game.ActiveTurnPhase, game.Round);
            if (turn != null)
            {
                return turn.FindDecisions(game, decision);
            }
            return new List<TutorialDecision>();
        }

        public IEnumerable<TutorialSpecialActionEvent> FindSpecialActionEvents(Game game, TutorialSpecialAction specialAction, string parameter)
        {
            TutorialTurn turn = FindTurnForTurnPhase(game.ActiveTurnPhase, game.Round);
            if (turn != null)
            {
                return turn.FindSpecialActionEvents(game, specialAction, parameter);
            }
            return new List<TutorialSpecialActionEvent>();
        }
    }
}
