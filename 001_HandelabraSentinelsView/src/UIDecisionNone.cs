/*
 * Declines every decision in Presentations when its button is clicked, then hides the top decision
 * list. Outside a multiplayer room, card, function and turn-taker selections are skipped and
 * yes/no decisions are answered false; other decision types are left as they are. In a room
 * nothing changes locally. Instead each decision sends one answer through MultiplayerManager,
 * marked as a skip for the selection types, with parameter 0 for yes/no and neither for anything
 * else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UIDecisionNone : MonoBehaviour
    {
        [NonSerialized]
        public IEnumerable<UIDecisionPresentation> Presentations;

        private void OnClick()
        {
            foreach (var presentation in Presentations)
            {
                IDecision decision = presentation.Decision;
                if (!MultiplayerManager.IsInRoom)
                {
                    if (decision is SelectCardsDecision
                        || decision is SelectCardDecision
                        || decision is SelectFunctionDecision
                        || decision is SelectTurnTakerDecision)
                    {
                        decision.Skip();
                    }
                    else if (decision is YesNoDecision)
                    {
                        (decision as YesNoDecision).Answer = false;
                    }
                }
                else
                {
                    bool isAllowedToMakeDecisionUnilaterally = presentation.AllowedToMakeDecisionUnilaterally;
                    bool isUnilateralDecisionForAnotherPlayer = presentation.IsUnilateralDecisionForAnotherPlayer;
                    int? parameter = null;
                    bool isAutomatic = false;
                    bool isSkip = false;
                    if (decision is SelectCardsDecision
                        || decision is SelectCardDecision
                        || decision is SelectFunctionDecision
                        || decision is SelectTurnTakerDecision)
                    {
                        isSkip = true;
                    }
                    else if (decision is YesNoDecision)
                    {
                        parameter = 0;
                    }
                    // The second argument is the inverse of the unilateral permission, so a player
                    // who may decide alone sends false there and true in the later flag.
                    MultiplayerManager.SendDecisionAnswer(
                        decision.DecisionIdentifier,
                        !isAllowedToMakeDecisionUnilaterally,
                        parameter,
                        isAutomatic,
                        isSkip,
                        isAllowedToMakeDecisionUnilaterally,
                        isUnilateralDecisionForAnotherPlayer);
                }
            }
            UIGameView.Instance.HideTopDecisionList();
        }
    }
}
