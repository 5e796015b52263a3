/*
 * Drives the heads-up bar during a game: the turn and phase labels, the skip button, the undo vote
 * marker, and the buttons that open help, undo, the effects list and the menu.
 * SetSkipButtonEnabled attaches a UIDecisionAnswer to the skip button for the current decision and
 * removes it when skipping is turned off. UpdateLabels shows the active turn taker and phase, or
 * the villain's name before the first turn. Update refreshes the undo vote marker every frame
 * while in a multiplayer room, and the click handlers pass through to UIGameView's panels and
 * dialogs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using ExitGames.Client.Photon.LoadBalancing;

namespace Handelabra.Sentinels.View
{
    public class UIHudBar : MonoBehaviour
    {
        #region designer variables
        public UIButton skipButton;
        public UILabel NameLabel;
        public UILabel PhaseLabel;
        public UIButton menuButton;
        public UIButton helpButton;
        public UIButton undoButton;
        public UIVoteMarker UndoVoteMarker;
        public UIVoteMarker SkipVoteMarker;
        #endregion

        void Update()
        {
            // The voters are fetched again each frame while in a room, so the marker follows the
            // current set of players voting for undo.
            if (UndoVoteMarker != null && MultiplayerManager.IsInRoom)
            {
                IEnumerable<Player> votingForUndo = UIGameView.Instance.GetPlayersVotingForUndo();
                UndoVoteMarker.ShowVotesForPlayers(votingForUndo, false);
            }
        }

        /// <summary>
        /// Tutorial mode forces the button off whatever the caller asks. Enabling with a
        /// presentation adds a new UIDecisionAnswer on each call, and enabling with a null
        /// presentation only shows the button. Disabling removes one answer component and hides the
        /// skip vote marker.
        /// </summary>
        public void SetSkipButtonEnabled(bool enabled, UIDecisionPresentation presentation)
        {
            enabled = enabled && !UIGameView.Instance.IsTutorialMode;
            skipButton.gameObject.SetActive(enabled);

            if (enabled && presentation != null)
            {
                UIDecisionAnswer answer = skipButton.gameObject.AddComponent<UIDecisionAnswer>();
                answer.DecisionPresentation = presentation;
                answer.AllowClick = true;
                answer.SupportDoubleClick = false;

                answer.VoteMarker = SkipVoteMarker;

                UILabel label = skipButton.GetComponentInChildren<UILabel>();
                label.text = presentation.SkipText;
            }
            else if (!enabled)
            {
                // Only one UIDecisionAnswer is fetched and destroyed here, and Destroy takes
                // effect at the end of the frame rather than at once.
                UIDecisionAnswer answer = skipButton.gameObject.GetComponent<UIDecisionAnswer>();
                if (answer != null)
                {
                    // MonoBehaviour.DestroyObject() is deprecated.
                    UnityEngine.Object.Destroy(answer);
                }

                SkipVoteMarker.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// A null phase means no turn has started. The phase label then reads START OF GAME, and
        /// the name shows the villain turn taker, or stays empty when there is no game controller
        /// or no villain.
        /// </summary>
        public void UpdateLabels(TurnPhase turnPhase)
        {
            if (turnPhase != null)
            {
                NameLabel.text = turnPhase.TurnTaker.Name;
                PhaseLabel.text = turnPhase.FriendlyPhaseName;
            }
            else
            {
                NameLabel.text = string.Empty;
                PhaseLabel.text = "START OF GAME";
                if (UIGameView.Instance != null && UIGameView.Instance.GameController != null)
                {
                    TurnTakerController villain = UIGameView.Instance.GameController.FindVillainTurnTakerController();
                    if (villain != null)
                    {
                        NameLabel.text = villain.Name;
                    }
                }
            }
        }

        #region buttonClickHandlers
        /// <summary>
        /// Picks a help page from the active phase. Hero play and power phases, villain turns and
        /// environment turns each open their own page under "gameplay"; any other hero phase, or no
        /// active phase at all, opens the first page.
        /// </summary>
        public void ShowHelp()
        {
            UIGameView.Instance.HelpPanelContainer.gameObject.SetActive(true);

            TurnPhase activePhase = UIGameView.Instance.GameController.ActiveTurnPhase;
            if (activePhase != null)
            {
                if (activePhase.TurnTaker.IsHero && activePhase.Phase == Phase.PlayCard)
                {
                    UIGameView.Instance.HelpPanel.ShowPage("gameplay", "playing-cards");
                }
                else if (activePhase.TurnTaker.IsHero && activePhase.Phase == Phase.UsePower)
                {
                    UIGameView.Instance.HelpPanel.ShowPage("gameplay", "using-powers");
                }
                else if (activePhase.TurnTaker.IsVillain)
                {
                    UIGameView.Instance.HelpPanel.ShowPage("gameplay", "turn-villain");
                }
                else if (activePhase.TurnTaker.IsEnvironment)
                {
                    UIGameView.Instance.HelpPanel.ShowPage("gameplay", "turn-environment");
                }
                else
                {
                    UIGameView.Instance.HelpPanel.ShowFirstPage();
                }
            }
            else
            {
                UIGameView.Instance.HelpPanel.ShowFirstPage();
            }
        }

        public void ShowUndo()
        {
            UIGameView.Instance.UndoDialog.Show();
        }

        public void ShowEffectsList()
        {
            UIGameView.Instance.EffectListPanel.Show();
        }

        public void ShowMenu()
        {
            UIGameView.Instance.ShowMenu();
        }
        #endregion
    }
}
