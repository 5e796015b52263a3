/*
 * One turn taker's script inside a tutorial round: an identifier plus phase popups, scripted
 * decisions and special-action events, each built from its JSON array in file order.
 * TutorialDataModel selects the turn by identifier and then calls these finders. The finders
 * filter against the game's active phase. FindPhase returns the first match only, while the other
 * two return every match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class TutorialTurn
    {
        public TutorialTurn(Boomlagoon.JSON.JSONObject jsonObject)
        {
            if (jsonObject.ContainsKey("identifier"))
            {
                // When this key is absent the identifier stays null, but the turn can still be
                // returned for a null turn phase, which takes a round's first turn.
                Identifier = jsonObject.GetString("identifier");
            }

            if (jsonObject.ContainsKey("phases"))
            {
                var phases = jsonObject.GetArray("phases");
                foreach (var phaseValue in phases)
                {
                    TutorialPhase phase = new TutorialPhase(phaseValue.Obj);
                    _phases.Add(phase);
                }
            }

            if (jsonObject.ContainsKey("decisions"))
            {
                var decisions = jsonObject.GetArray("decisions");
                foreach (var decisionValue in decisions)
                {
                    TutorialDecision decision = new TutorialDecision(decisionValue.Obj);
                    _decisions.Add(decision);
                }
            }

            if (jsonObject.ContainsKey("specialActions"))
            {
                var specialActions = jsonObject.GetArray("specialActions");
                foreach (var specialActionValue in specialActions)
                {
                    TutorialSpecialActionEvent specialAction = new TutorialSpecialActionEvent(specialActionValue.Obj);
                    _specialActionEvents.Add(specialAction);
                }
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the lists exist when the loops
        /// above add to them; each stays empty if its key is missing.
        /// </summary>
        private List<TutorialPhase> _phases = new List<TutorialPhase>();

        private List<TutorialDecision> _decisions = new List<TutorialDecision>();

        private List<TutorialSpecialActionEvent> _specialActionEvents = new List<TutorialSpecialActionEvent>();

        public string Identifier { get; private set; }

        public TutorialPhase FindPhase(Phase phase, bool beforeTransition)
        {
            // Both the phase and the before/after flag must agree, and later duplicates are never
            // reached.
            return _phases.FirstOrDefault<TutorialPhase>(p => p.Phase == phase && p.BeforeTransition == beforeTransition);
        }

        public IEnumerable<TutorialDecision> FindDecisions(Game game, IDecision decision)
        {
            // Where is lazy. The filter reads game.ActiveTurnPhase and decision while the result
            // is enumerated, not when this method returns.
            return _decisions.Where<TutorialDecision>(d => d.SelectionType == decision.SelectionType && d.Phase == game.ActiveTurnPhase.Phase && d.SequenceIndex == decision.SequenceIndex);
        }

        public IEnumerable<TutorialSpecialActionEvent> FindSpecialActionEvents(Game game, TutorialSpecialAction specialAction, string parameter)
        {
            // Parameter uses case-sensitive string equality. A scripted null parameter matches
            // only a null argument.
            return _specialActionEvents.Where<TutorialSpecialActionEvent>(s => s.SpecialAction == specialAction && s.Phase == game.ActiveTurnPhase.Phase && s.Parameter == parameter);
        }
    }
}
