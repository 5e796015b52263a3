using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using ExitGames.Client.Photon.LoadBalancing;

namespace Handelabra.Sentinels.View
{
    public partial class UIGameView : MonoBehaviour
    {
        /// <summary>
        /// Highlights the views that can answer the presentation and gives each a UIDecisionAnswer.
        /// It dims views that cannot, and dims every other card in the same locations. AnswerIndex
        /// is the view's position in views, counting closed-hand and non-matching views too.
        /// </summary>
        public void HighlightAndAddDecisionToCards(IEnumerable<UICardView> views, UIDecisionPresentation presentation)
        {
            var index = 0;
            foreach (var view in views)
            {
                // A closed-hand card is neither highlighted nor dimmed, but it still takes up an
                // index.
                if ( MultiplayerManager.IsClosedHandView( view.Card ) )
                {
                    index++;
                    continue;
                }

                var isMatch = CanSelectCardForDecisionPresentation(view.Card, presentation);
                if (isMatch)
                {
                    view.SetHighlighted(true);
                    view.SetDimmed(false);
                    var answer = view.GetComponent<UIDecisionAnswer>();
                    var alreadyHasDecision = answer != null;
                    if (answer == null)
                    {
                        answer = view.gameObject.AddComponent<UIDecisionAnswer>();
                    }
                    answer.DecisionPresentation = presentation;
                    answer.AnswerIndex = index;
                    answer.VoteMarker = view.VoteMarker;

                    // A player who cannot decide alone only votes, and a vote is always a click.
                    if (presentation.AllowedToMakeDecisionUnilaterally)
                    {
                        answer.AllowClick = presentation.Interaction == DecisionPresentationInteraction.Click;
                        answer.AllowDragDrop = presentation.Interaction == DecisionPresentationInteraction.DragDrop;
                        answer.AllowSelect = presentation.Interaction == DecisionPresentationInteraction.SelectAndConfirm;
                    }
                    else
                    {
                        answer.AllowClick = true;
                        answer.AllowDragDrop = answer.AllowSelect = false;
                    }

                    if (Instance.IsTutorialMode)
                    {
                        ShowTutorialHintArrow(view.gameObject, presentation);

                        // When the tutorial enforces a double click, click, drag and select are
                        // all turned off.
                        if (presentation.EnforceTutorialInteraction && presentation.TutorialInteractionHint == TutorialInteractionHint.DoubleClick)
                        {
                            Debug.Log("Double click enforced!", answer);
                            answer.AllowDragDrop = answer.AllowClick = answer.AllowSelect = false;
                        }
                    }

                    if (presentation.Decision is UsePowerDecision || presentation.Decision is ActivateAbilityDecision)
                    {
                        // Only a newly added answer gets the handler. A reused one already has it
                        // and would otherwise open the dialog twice.
                        if (!alreadyHasDecision)
                        {
                            answer.OnSelected += delegate(UIDecisionAnswer selectedAnswer)
                            {
                                powerConfirmDialog.ShowPowersOrAbilities(selectedAnswer);
                                if (Instance.IsTutorialMode)
                                {
                                    StartCoroutine(Instance.HandleTutorialDecisionSelectionPopups(selectedAnswer.DecisionPresentation));
                                }
                            };
                        }
                    }
                }
                else
                {
                    view.SetDimmed(true);
                }

                index++;
            }

            // A null location is skipped. In each other location, cards that are not in views are
            // dimmed.
            var cardLocations = views.Select(v => v.Location).Distinct();
            foreach (var location in cardLocations)
            {
                if (location != null)
                {
                    var otherCardViews = location.GetOrderedCardViews().Except(views);
                    foreach (var otherCardView in otherCardViews)
                    {
                        otherCardView.SetDimmed(true);
                    }
                }
            }
        }

        private void UnHighlightAndRemoveDecisionFromCards(IEnumerable<UICardView> views)
        {
            if (views != null)
            {
                foreach (var view in views)
                {
                    if ( view != null && view.gameObject != null )
                    {
                        view.SetHighlighted(false);
                        view.SetDimmed(false);
                        var answer = view.gameObject.GetComponent<UIDecisionAnswer>();

                        if ( answer != null )
                        {
                            if ( answer.VoteMarker != null )
                                answer.VoteMarker.gameObject.SetActive( false );
                            // Destroying the answer drops its handlers, so the next highlight adds
                            // a new answer with a single handler.
                            Destroy(answer);
                        }
                    }
                }
            }

            // Unhighlight and remove regardless - tutorial has some decisions where
            // both the card options and a button are highlighted, and the button won't get returned through
            // CardViewsToMakeAnswersForDecisionPresentation() because that's not its primary purpose.
            var allViews = FindAllCardViews();
            foreach (var view in allViews)
            {
                view.SetHighlighted(false);
                view.SetDimmed(false);
            }

            if (Instance.IsTutorialMode)
            {
                if (ActiveArrow != null)
                {
                    Destroy(ActiveArrow);
                    ActiveArrow = null;
                }
            }
        }

        public void HidePowerConfirmDialog()
        {
            powerConfirmDialog.Clear();
            powerConfirmDialog.gameObject.SetActive(false);
        }

        private UIDecisionList AddDecisionList()
        {
            var newDecisionListTransform = (Transform)GameObject.Instantiate(DecisionListPrefab);
            newDecisionListTransform.parent = this.UICamera.transform;
            newDecisionListTransform.transform.localPosition = Vector3.zero;
            newDecisionListTransform.transform.localScale = Vector3.one;
            newDecisionListTransform.gameObject.SetActive(true);
            NGUITools.MarkParentAsChanged(newDecisionListTransform.gameObject);

            var newDecisionList = newDecisionListTransform.GetComponent<UIDecisionList>();
            // Pushed so that HideTopDecisionList removes the newest list first.
            _decisionLists.Push(newDecisionList);
            var panel = newDecisionListTransform.GetComponent<UIPanel>();
            // Each new list draws above the earlier ones. The third open list has its depth raised
            // by 3.
            panel.depth += _decisionLists.Count;

            return newDecisionList;
        }

        private void ShowDecisionChooserList(IEnumerable<UIDecisionPresentation> presentations)
        {
            // A new list is always added. Only its contents are reused.
            var dialog = AddDecisionList();
            var buildNew = true;
            // Reuse is decided by reference: the same enumerable as last time keeps the built
            // contents.
            if (_mostRecentDecisionChooserList != null && _mostRecentDecisionChooserList == presentations)
            {
                buildNew = false;
            }
            _mostRecentDecisionChooserList = presentations;
            dialog.ShowDecisions(presentations, buildNew);
        }

        public void HideTopDecisionList()
        {
            if (_decisionLists.Count > 0)
            {
                var topDialog = _decisionLists.Pop();
                TweenAlpha.Begin(topDialog.gameObject, GameConstants.DialogDisappearDuration, 0.0f);
                topDialog.Clear();
                // Removes the dialog from the hidden-dialog stack before it is destroyed.
                CleanupTemporaryDialogState(topDialog.gameObject);
                topDialog.gameObject.SetActive(false);
                Destroy(topDialog.gameObject);
            }
        }

        private IEnumerator ShowDecisionDialog(UIDecisionPresentation presentation, IEnumerable<IDecision> decisionGroup, UIDecisionDialog dialog)
        {
            dialog.ShowDecision(presentation);
            TweenAlpha.Begin((dialog as UIDecisionDialog).gameObject, GameConstants.DialogAppearDuration, 1.0f);

            if (Instance.IsTutorialMode)
            {
                yield return StartCoroutine(Instance.HandleTutorialDecisionPopups(presentation));
            }

            // The controlling player is tracked so the dialog is shown again when control of the
            // hero changes hands.
            Player player = null;
            if (presentation.Decision.HeroTurnTakerController != null)
            {
                player = MultiplayerManager.PlayerControllingHero(presentation.Decision.HeroTurnTakerController.TurnTaker.Identifier);
            }
            while (true)
            {
                DebugLogger.LogInfrequent("Waiting for decision dialog to complete: " + presentation.Decision.ToStringForMultiplayerDebugging(), null);
                // Remote answers are applied every frame before completion is checked.
                ApplyRemoteAnswersToDecisions(decisionGroup);
                // A remote answer ends the wait even before the decision is completed locally.
                if (presentation.Decision.Completed || HasDecisionBeenRemotelyAnswered(presentation.Decision))
                {
                    break;
                }

                Player newPlayer = null;
                if (presentation.Decision.HeroTurnTakerController != null)
                {
                    newPlayer = MultiplayerManager.PlayerControllingHero(presentation.Decision.HeroTurnTakerController.TurnTaker.Identifier);
                }
                if (newPlayer != null && newPlayer != player)
                {
                    player = newPlayer;
                    dialog.ShowDecision(presentation);
                }

                yield return null;
            }

            HideDecisionDialog(dialog);
        }

        private void HideDecisionDialog(UIDecisionDialog dialog)
        {
            // A list dialog is taken off the top of the stack, which assumes this one is the top.
            // Any other dialog is shared, so it is only deactivated.
            if (dialog is UIDecisionList)
            {
                HideTopDecisionList();
            }
            else
            {
                TweenAlpha.Begin((dialog as UIDecisionDialog).gameObject, GameConstants.DialogDisappearDuration, 0.0f);
                dialog.Clear();
                CleanupTemporaryDialogState((dialog as UIDecisionDialog).gameObject);
                dialog.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Prevent showing decision dialogs if we're in tutorial mode and a special action says we shouldn't.
        /// </summary>
        public bool AllowTemporaryDecisionHiding()
        {
            // Outside the tutorial, hiding is always allowed.
            return !IsTutorialMode || _tutorialAllowTemporaryHideButton;
        }

        public void TemporarilyHideDecisionDialog(GameObject decisionDialog)
        {
            Debug.Log("TemporarilyHideDecisionDialog: " + decisionDialog.name, decisionDialog);
            // Hiding or showing a dialog counts as activity, so the player is no longer afk.
            MultiplayerManager.ClearAfk();
            decisionDialog.SetActive(false);
            // Last hidden is first shown.
            _temporarilyHiddenDecisionDialogs.Push(decisionDialog);
            ShowHiddenDecisionDialogButton.gameObject.SetActive(true);
            Debug.Log("Number of hidden dialogs: " + _temporarilyHiddenDecisionDialogs.Count);
            if (IsTutorialMode)
            {
                StartCoroutine(Instance.HandleTutorialSpecialActionEvent(TutorialSpecialAction.MeanwhileUsed));
            }
        }

        public void ShowTemporarilyHiddenDecisionDialog()
        {
            Debug.Log("ShowTemporarilyHiddenDecisionDialog");
            Debug.Log("Number of hidden dialogs: " + _temporarilyHiddenDecisionDialogs.Count);
            MultiplayerManager.ClearAfk();
            if (_temporarilyHiddenDecisionDialogs.Count > 0)
            {
                var decisionDialog = _temporarilyHiddenDecisionDialogs.Pop();
                Debug.Log("Showing dialog: " + decisionDialog.name, decisionDialog);
                decisionDialog.SetActive(true);
            }
            if (_temporarilyHiddenDecisionDialogs.Count == 0)
            {
                Debug.Log("No more dialogs left! Hiding the meanwhile button.");
                ShowHiddenDecisionDialogButton.gameObject.SetActive(false);
            }
            if (IsTutorialMode)
            {
                StartCoroutine(Instance.HandleTutorialSpecialActionEvent(TutorialSpecialAction.MeanwhileReturn));
            }
        }

        public bool IsTemporarilyHidingDecisionDialog()
        {
            return _temporarilyHiddenDecisionDialogs.Count > 0;
        }

        public void CleanupTemporaryDialogState(GameObject hidingDialog)
        {
            // Only the top of the stack is checked. A closing dialog lower down stays on the
            // stack.
            if (_temporarilyHiddenDecisionDialogs.Count > 0 && _temporarilyHiddenDecisionDialogs.Peek() == hidingDialog)
            {
                Debug.Log("Cleaning up dialog that was hidden while already temporarily hidden: " + hidingDialog, hidingDialog);
                _temporarilyHiddenDecisionDialogs.Pop();
                if (_temporarilyHiddenDecisionDialogs.Count == 0)
                {
                    Debug.Log("No more dialogs left! Hiding the meanwhile button.");
                    ShowHiddenDecisionDialogButton.gameObject.SetActive(false);
                }
            }
        }

        private IEnumerable<UICardView> PresentNaturalDecision(UIDecisionPresentation presentation)
        {
            Debug.Log("PresentNaturalDecision: " + presentation);
            var heroController = presentation.Decision.HeroTurnTakerController;
            var otherHero = heroController != null && !heroController.TurnTaker.IsActiveTurnTaker;
            IEnumerable<UICardView> cardViews = null;
            var choices = presentation.CardChoices;
            if (otherHero)
            {
                // Only show the popup for non-active heroes if they're under your control or they've gone afk
                // (e.g. picking a Sentinel Tower card). We don't want other players to see other Sentinels' closed hands.
                var showCards = true;
                // In a room, another player's hero only has its cards shown when the local player
                // controls that hero or it is afk. Otherwise the returned views are null.
                if (MultiplayerManager.IsInRoom && !MultiplayerManager.IsControllingHero(heroController.TurnTaker.Identifier) && !MultiplayerManager.IsAfk(heroController.TurnTaker))
                {
                    showCards = false;
                }
                if (showCards)
                {
                    _heroDetailPopupDecisionPresentation = presentation;
                    ShowHeroDetailPopup(heroController.HeroTurnTaker);
                    // The cards are looked up in the hero detail popup rather than on the table,
                    // and are not highlighted here.
                    cardViews = heroDetailPopup.FindCardViewsForCards(choices);
                }
            }
            else
            {
                cardViews = FindCardViewsForCards(choices);
                HighlightAndAddDecisionToCards(cardViews, presentation);
                UpdateDecisionActionAreas(presentation, true);
            }
            if (presentation.AllowSkip)
            {
                SetSkipButtonEnabled(true, presentation);
            }
            if (presentation.AllowedToMakeDecisionUnilaterally)
            {
                ShowActionHint(presentation.Address + presentation.ActionHintText);
            }
            else
            {
                if (MultiplayerManager.IsAfk(heroController))
                {
                    // Another player has taken control due to afk status
                    if (presentation.TextForVotingPlayers != null)
                    {
                        ShowActionHint(presentation.TextForVotingPlayers);
                    }
                    else
                    {
                        ShowActionHint(presentation.Address + presentation.ActionHintText);
                    }
                }
                else
                {
                    if (GameController.ActiveTurnTaker.IsHero)
                    {
                        // Someone else is making a decision after the active hero (e.g. Vengeful Hex response to power),
                        // so show a non-blocking action hint to that effect
                        ShowActionHint(presentation.TextForOtherPlayers);
                    }
                    else
                    {
                        // When the active turn taker is not a hero, other players get text that
                        // blocks input.
                        ShowBlockingText(presentation.TextForOtherPlayers);
                    }
                }
            }
            // May be null when the cards were not shown.
            return cardViews;
        }

        IEnumerator ShowNaturalDecision(UIDecisionPresentation presentation, IEnumerable<IDecision> decisionGroup)
        {
            var hero = presentation.Decision.HeroTurnTakerController;
            var otherHero = hero != null && !hero.TurnTaker.IsActiveTurnTaker;
            IEnumerable<UICardView> cardViews = PresentNaturalDecision(presentation);
            // Captured so that leaving tutorial mode during the decision is noticed in the loop.
            var tutorialMode = IsTutorialMode;
            if (tutorialMode)
            {
                yield return StartCoroutine(Instance.HandleTutorialDecisionPopups(presentation));
            }
            Player player = hero != null ? MultiplayerManager.PlayerControllingHero(hero.TurnTaker.Identifier) : null;

            while (!presentation.Decision.Completed)
            {
                DebugLogger.LogInfrequent("Waiting for natural decision to complete: " + presentation.Decision.ToStringForMultiplayerDebugging(), null);
                if (MultiplayerManager.IsInRoom)
                {
                    ApplyRemoteAnswersToDecisions(decisionGroup);
                    // The same decision has switched to another presentation style, so the natural
                    // view is left even though the decision may not be complete.
                    if (_currentDecisionPresentation.Decision == presentation.Decision && _currentDecisionPresentation.PresentationStyle != DecisionPresentationStyle.Natural)
                    {
                        break;
                    }

                    Player newPlayer = hero != null ? MultiplayerManager.PlayerControllingHero(hero.TurnTaker.Identifier) : null;
                    // When control of the hero changes hands, the decision is presented again for
                    // the new controller.
                    if (newPlayer != null && newPlayer != player)
                    {
                        player = newPlayer;
                        cardViews = PresentNaturalDecision(presentation);
                    }
                }
                if (tutorialMode && !IsTutorialMode)
                {
                    // Run this every frame to allow easy switching for beats that can optionally be tutorial.
                    // We only need one of these for this to work in both directions - tutorial mode to not.
                    presentation.RemoveRestrictions();
                    cardViews = PresentNaturalDecision(presentation);
                    tutorialMode = false;
                }

                yield return null;
            }

            HideActionHint();
            HideBlockingText();
            UnHighlightAndRemoveDecisionFromCards(cardViews);
            if (presentation.AllowSkip)
            {
                SetSkipButtonEnabled(false, null);
            }
            if (otherHero)
            {
                var hide = true;
                if (MultiplayerManager.IsInRoom && !MultiplayerManager.IsControllingHero(hero.TurnTaker.Identifier) && !MultiplayerManager.IsAfk(hero.TurnTaker))
                {
                    // Leave this hero's cards displayed if it's a different player's turn and the active player is afk
                    // (the other player has taken over control of this hero and may need to play cards)
                    hide = false;
                }
                if (hide)
                {
                    HideHeroDetailPopup(true);
                }
            }
            else
            {
                UpdateDecisionActionAreas(presentation, false);
            }
            if (powerConfirmDialog.gameObject.activeSelf)
            {
                HidePowerConfirmDialog();
            }

            // After leaving early because of a style switch, this still waits until the decision
            // completes before returning.
            while (!presentation.Decision.Completed)
            {
                DebugLogger.LogInfrequent("Natural decision did not get completed, waiting: " + presentation.Decision.ToStringForMultiplayerDebugging(), null);
                yield return null;
            }
        }

        IEnumerator MakeDecision(IDecision decision, IEnumerable<IDecision> decisionGroup)
        {
            Debug.Log("MakeDecision start: " + decision.ToStringForMultiplayerDebugging());
            var presentation = new UIDecisionPresentation(decision, decisionGroup);

            // Only the non-select branch clears this again.
            _currentDecisionPresentation = presentation;

            if (Instance.IsTutorialMode)
            {
                yield return StartCoroutine(Instance.HandleTutorialDecisionBefore(presentation));
            }

            var dealDamagePanel = UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>().DealDamagePanel;
            if (dealDamagePanel.gameObject.activeSelf)
            {
                // Hidden so the damage panel does not cover the decision.
                dealDamagePanel.TemporarilyHide();
            }

            if (decision is SelectCardsDecision)
            {
                Debug.Log("Handling SelectCardsDecision: " + decision);
                var select = decision as SelectCardsDecision;

                YesNoDecision yesNo = null;
                if (select.IsOptional)
                {
                    Debug.Log("Optional, creating a YesNo decision first");
                    if (select.NumberOfCards.HasValue)
                    {
                        var upTo = false;
                        // A RequiredDecisions of 0 or less lets the player choose up to
                        // NumberOfCards rather than exactly that many.
                        if (select.RequiredDecisions.HasValue && select.RequiredDecisions.Value <= 0)
                        {
                            upTo = true;
                        }
                        yesNo = new YesNoAmountDecision(GameController, select.HeroTurnTakerController, select.SelectionType, select.NumberOfCards, upTo, false);
                    }
                    else
                    {
                        yesNo = new YesNoDecision(GameController, select.HeroTurnTakerController, select.SelectionType);
                    }
                    // Shown as its own decision and answered before the selection goes on.
                    yield return StartCoroutine(this.MakeDecision(yesNo, new IDecision[] { yesNo }));
                }

                // yesNo.Answer is only read when the selection is optional, which is the only case
                // where yesNo was created.
                if (select.AllAtOnce && (!select.IsOptional || yesNo.Answer.Value))
                {
                    if (select.NumberOfCards.HasValue)
                    {
                        Debug.Log("Making " + select.NumberOfCards + " select card decisions");
                        // One sub-decision per card, each shown in turn. A NumberOfCards of 3
                        // gives three decisions.
                        for (int i = 0; i < select.NumberOfCards.Value; i++)
                        {
                            var deck = select.GetNextSelectCardDecision();
                            yield return StartCoroutine(this.MakeDecision(deck, new IDecision[] { deck }));
                        }
                    }
                }

                // A declined optional selection is marked finished. Any other selection is marked
                // ready for the next card.
                if ((!select.IsOptional) || (select.IsOptional && yesNo.Answer.Value))
                {
                    Debug.Log("Setting ReadyForNext to true");
                    select.ReadyForNext = true;
                }
                else
                {
                    Debug.Log("Finished selecting");
                    select.FinishedSelecting = true;
                }
            }
            else
            {
                // Multiplayer mode - grab answers from other decisions that were answered remotely
                ApplyRemoteAnswersToDecisions(decisionGroup);
                // Remote answers may already have completed the decision, in which case nothing is
                // shown.
                if (!decision.Completed)
                {
                    Instance.HideFastForwarding();
                    var usedTimer = ShouldStartDecisionTimer(decision);
                    if (usedTimer)
                    {
                        _decisionTimer = StartDecisionTimer();
                        StartCoroutine(_decisionTimer);
                    }
                    switch (presentation.PresentationStyle)
                    {
                        case DecisionPresentationStyle.Natural:
                            yield return StartCoroutine(ShowNaturalDecision(presentation, decisionGroup)); break;
                        case DecisionPresentationStyle.List:
                            var dialog = AddDecisionList();
                            yield return StartCoroutine(ShowDecisionDialog(presentation, decisionGroup, dialog)); break;
                        case DecisionPresentationStyle.Window:
                            yield return StartCoroutine(ShowDecisionDialog(presentation, decisionGroup, decisionWindow)); break;
                        case DecisionPresentationStyle.YesNoDialog:
                            yield return StartCoroutine(ShowDecisionDialog(presentation, decisionGroup, yesNoDialog)); break;
                        case DecisionPresentationStyle.DamageTypeDialog:
                            yield return StartCoroutine(ShowDecisionDialog(presentation, decisionGroup, DamageTypeDialog)); break;
                    }
                    if (usedTimer)
                    {
                        StopDecisionTimer();
                    }
                }

                // Cleared even when nothing was shown.
                _currentDecisionPresentation = null;
                _heroDetailPopupDecisionPresentation = null;

                if (Instance.IsTutorialMode)
                {
                    yield return StartCoroutine(Instance.HandleTutorialDecisionAfter(presentation));
                }

                Instance.ShowFastForwardingWithDelay();
            }

            // Check if the hero has skipped a phase
            if (decision.HeroTurnTakerController != null && decision.HeroTurnTakerController.TurnTaker.IsActiveTurnTaker && GameController.ActiveTurnPhase.CanPerformAction)
            {
                var actionCount = GameController.Game.ActiveTurnPhase.GetPhaseActionCount();
                string phase = null;
                if (decision is SelectCardDecision)
                {
                    var select = decision as SelectCardDecision;
                    if (GameController.ActiveTurnPhase.IsPlayCard)
                    {
                        if (select.SelectionType == SelectionType.PlayCard || select.SelectionType == SelectionType.MoveCardToHand)
                        {
                            // Only for a play phase that counts its actions.
                            if (select.SelectedCard == null && actionCount.HasValue)
                            {
                                Debug.Log("Passed on playing a card, skipping rest of play phase.");
                                phase = "play";
                                GameController.Game.ActiveTurnPhase.SkipPhase();
                            }
                        }
                    }
                }
                else if ( decision is UsePowerDecision )
                {
                    var usePower = decision as UsePowerDecision;
                    if (GameController.Game.ActiveTurnPhase.IsUsePower && usePower.SelectedPower == null)
                    {
                        Debug.Log("Passed on using a power, skipping rest of power phase.");
                        phase = "power";
                        GameController.Game.ActiveTurnPhase.SkipPhase();
                    }
                }
                else if (decision is YesNoDecision)
                {
                    var yesNo = decision as YesNoDecision;
                    if (GameController.Game.ActiveTurnPhase.IsDrawCard)
                    {
                        if (yesNo.SelectionType == SelectionType.DrawCard)
                        {
                            // Answer is a bool?, so null does not count as passing.
                            if (yesNo.Answer == false)
                            {
                                Debug.Log("Passed on drawing a card, skipping rest of draw phase.");
                                phase = "draw";
                                GameController.Game.ActiveTurnPhase.SkipPhase();
                            }
                        }
                    }
                }
                else if (decision is UseIncapacitatedAbilityDecision)
                {
                    var useAbility = decision as UseIncapacitatedAbilityDecision;
                    if (GameController.Game.ActiveTurnPhase.IsUseIncapacitatedAbility)
                    {
                        if (useAbility.SelectedAbility == null)
                        {
                            Debug.Log("Passed on using an ability, skipping rest of ability phase.");
                            phase = "incapacitated ability";
                            GameController.Game.ActiveTurnPhase.SkipPhase();
                        }
                    }
                }

                var activeTurnTaker = GameController.ActiveTurnTaker;
                if (phase != null && MultiplayerManager.ShouldShowMessageToNonControllingHeroes(activeTurnTaker))
                {
                    if (GameController.ActiveTurnPhase.PhaseActionCountUsed.HasValue)
                    {
                        // "The rest of" is used only when at least one action of the phase was
                        // already taken.
                        if (GameController.ActiveTurnPhase.PhaseActionCountUsed.Value > 0)
                        {
                            phase = GameController.ActiveTurnTaker.Name + " skipped the rest of their " + phase + " phase.";
                        }
                        else
                        {
                            phase = GameController.ActiveTurnTaker.Name + " skipped their " + phase + " phase.";
                        }
                    }
                    else
                    {
                        phase = GameController.ActiveTurnTaker.Name + " skipped their " + phase + " phase.";
                    }

                    yield return StartCoroutine(Instance.ShowPromptForDuration(phase, GameConstants.PromptDuration));
                }
            }

            Debug.Log("MakeDecision end: " + decision.ToStringForMultiplayerDebugging());
            yield return null;
        }

        private bool ShouldStartDecisionTimer(IDecision decision)
        {
            // A decision that belongs to no hero starts the timer for every player in the room.
            return MultiplayerManager.IsInRoom && (decision.HeroTurnTakerController == null || (decision.HeroTurnTakerController != null && MultiplayerManager.IsControllingHero(decision.HeroTurnTakerController.HeroTurnTaker.Identifier)));
        }

        private IEnumerator StartDecisionTimer()
        {
            // A 30-second countdown by frame time. When it runs out, or the player is already afk,
            // the player is set afk.
            this._decisionTimerStart = 30f;
            while (this._decisionTimerStart.HasValue && this._decisionTimerStart.Value > 0f && !MultiplayerManager.IsAfk((Player)null))
            {
                this._decisionTimerStart = _decisionTimerStart - Time.deltaTime;
                yield return null;
            }
            // Null marks the countdown as over; ResetDecisionTimer relies on this.
            this._decisionTimerStart = default(float?);
            MultiplayerManager.SetAfk(true);
            yield return null;
        }

        private void ResetDecisionTimer()
        {
            if (_decisionTimer != null)
            {
                // While still counting, the countdown goes back to 30 seconds. Once it has ended,
                // it restarts only if the player is no longer afk.
                if (_decisionTimerStart != null)
                {
                    _decisionTimerStart = 30f;
                }
                else
                {
                    if (!MultiplayerManager.IsAfk((Player)null))
                    {
                        StopDecisionTimer();
                        _decisionTimer = StartDecisionTimer();
                        StartCoroutine(_decisionTimer);
                    }
                }
            }
        }

        public void StopDecisionTimer()
        {
            if (_decisionTimer != null)
            {
                StopCoroutine(_decisionTimer);
            }
            _decisionTimer = null;
            _decisionTimerStart = null;
        }

        private IDecision ApplyRemoteAnswersToDecisions(IEnumerable<IDecision> decisions)
        {
            if (MultiplayerManager.IsInRoom)
            {
                return MultiplayerManager.Instance.DecisionManager.ApplyRemoteAnswersToDecisions(decisions);
            }
            // Outside a room nothing is applied and null is returned.
            return null;
        }

        public bool HasDecisionBeenRemotelyAnswered(IDecision decision)
        {
            return MultiplayerManager.IsInRoom && MultiplayerManager.Instance.DecisionManager.HasDecisionBeenRemotelyAnswered(decision);
        }

        private RemoteUndo GetRemoteUndo(Dictionary<int, RemoteUndo> votes, IEnumerable<Player> players)
        {
            // Every player must have voted, and all for the same UndoFile. With 3 players and 3
            // matching votes that vote is returned; with only 2 votes the result is null.
            if (votes.Count == players.Count())
            {
                var variations = from v in votes.Values
                                 select v.UndoFile;
                if (variations.Distinct().Count() == 1)
                {
                    return votes.Values.First();
                }
            }
            return null;
        }
    }
}
