using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	/// <summary>
	/// Runs the per-phase screen change; input stays disabled from the start of AnimatePhaseChange
	/// until its last line.
	/// </summary>
	public class UIPhaseChangeAction : UIGameAction
	{
		public UIPhaseChangeAction()
		{
		}

		public override IEnumerator DidApplyActionChanges()
		{
			yield return StartCoroutine(AnimatePhaseChange());
			UIGameView.Instance.UpdateHUD();
		}

		public override IEnumerator DidPerformAction()
		{
			// Started without waiting so the next turn phase can begin while this action finishes.
			StartCoroutine(UIGameView.Instance.RunTurnPhase(true));
			yield return null;
		}

		private IEnumerator AnimatePhaseChange()
		{
			// Every path below must reach the final re-enable; an early yield break would leave
			// input locked.
			UIGameView.Instance.SetUserInteractionEnabled(false);
			// Disable the damage numbers display that rotates while the phases change.
			// This is actually sort of an odd place to put it, since it isn't really changing a phase.
			UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>().DealDamagePanel.Hide(true);
			PhaseChangeAction phaseChangeAction = gameAction as PhaseChangeAction;
			TurnPhase toPhase = phaseChangeAction.ToPhase;
			TurnPhase fromPhase = phaseChangeAction.FromPhase;
			TurnTaker toPhaseTurnTaker = null;
			TurnTaker fromPhaseTurnTaker = null;
			bool animated = false;

			if (toPhase != null)
			{
				toPhaseTurnTaker = toPhase.TurnTaker;
			}

			if (fromPhase != null)
			{
				fromPhaseTurnTaker = fromPhase.TurnTaker;
				// A missing fromPhase marks the opening phase of the game: it is not animated and
				// the book flip is skipped.
				animated = true;
			}

			if (UIGameView.Instance.IsTutorialMode)
			{
				yield return StartCoroutine(UIGameView.Instance.HandleTutorialTurnPhaseChange(phaseChangeAction, true));
			}

			// Get a reference to the new view we need to show.
			UITurnTakerLayout newTurnTakerView = UIGameView.Instance.TurnTakerLayoutForTurnPhase(toPhase);
			// Cleared once the book flip has spawned the cards, so they are not spawned twice at
			// turn start.
			bool spawnCards = true;

			// If we are changing turn takers, we want to play the book transition.
			if (UIGameView.Instance.currentView != newTurnTakerView)
			{
				if (fromPhase != null)
				{
					// Fast-forwarding and the player's preference both skip the book flip in
					// favour of the instant swap.
					if (!UIGameView.Instance.IsFastForwarding && PlayerPrefsX.GetBool(GameConstants.UsePageFlipTransitionKey, GameConstants.UsePageFlipDefaultValue))
					{
						// Grab a reference to the book controller.
						BookController bookController = UIGameView.Instance.BookController;

						// Set the book to a specific page (1) so we can then render the left page for it.
						bookController.book.SetPage(1, true); // Jump immediately here since we have other fades going on.
						// STABILITY FIX: Hide fast forwarding here because it causes sometimes when it tried to fade out
						// things would get stuck broken, so we hide it and then we queue up a per-frame change in visibility
						// in ShowFastForwardingWithDelay to happen eventually after the book turn transition has finished.
						UIGameView.Instance.HideFastForwarding();

						// We must wait for the end of frame here so that the views have had time to animate their state change,
						// otherwise the new view is not yet displaying the right art (it is "blank") which then gets captured
						// for display on the left hand side of the book screen.
						yield return new WaitForEndOfFrame(); // Wait for things to finish animating.
						// Captures the outgoing view into the book pages while it is still active,
						// before it is hidden below.
						yield return StartCoroutine(bookController.RenderToBookStartPages());
						yield return new WaitForEndOfFrame(); // Wait for the ":close" style location tween to progress.
						
						// Enable the book camera view, since we are now rendering the new view
						// on the right side.
						bookController.BookCamera.enabled = true;
						// Now we can hide the gameplay views without our view appearing to pop
						// because we can see what we rendered in the untransitioned point
						UIGameView.Instance.currentView.ClearAllCards();
						// Hidden only after the book camera is on, so the captured page covers the
						// swap and nothing pops.
						UIGameView.Instance.currentView.gameObject.SetActive(false);
						
						if (UIGameView.Instance.IsTutorialMode)
						{
							UIGameView.Instance.TutorialPanel.ClearPopupsImmediate();
						}
						
						// Transition the new game view into view
						newTurnTakerView.gameObject.SetActive(true);
						UIGameView.Instance.UpdateHUD();
						
						// Wait for the new view to finish transitioning.
						yield return new WaitForEndOfFrame();
						// Several frames let the newly activated view finish its own transition
						// before it is captured.
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();

                        // If we are changing to a villain turn, we need to make sure the
                        // hero panels are actually ready to go, because they are going to be
                        // transitioned into view here first.
                        if (toPhaseTurnTaker.IsVillain)
                        {
                            foreach (UICharacterPanel panel in UIGameView.Instance.heroPanels.Values)
                            {
                                panel.cardLocation.gameObject.SetActive(true);
                                if (panel.cardLocation.scrollView != null)
                                {
                                    panel.cardLocation.scrollView.gameObject.SetActive(true);
                                    panel.cardLocation.scrollView.panel.alpha = 1f; // Since we will typically be ahead of the transition here
                                    // being delayed a frame, we don't really need to wait for a transition here, just set this to 1.
                                }
                            }
                        }

						// Enable and configure render textures
						foreach (KeyValuePair<string, UICharacterPanel> kvp in UIGameView.Instance.characterPanels)
						{
							// All panel render textures are turned off during the flip; the loop
							// after the branches turns on only the incoming turn taker's.
							kvp.Value.SetRenderTextureEnabled(false, false);
						}

						// Wait for character panels to finish their transitions.
						yield return new WaitForEndOfFrame();

						// Configure new view for the new layout.
						newTurnTakerView.TransitionToLayout(toPhaseTurnTaker, false);
						yield return StartCoroutine(newTurnTakerView.SpawnCardsForLayout(toPhaseTurnTaker, false));
						spawnCards = false; // We don't need to spawn for this transition since we already transitioned views.

						// Wait for the new game view to finish transitioning in.
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();

						// Do the final per-page animation
						yield return StartCoroutine(bookController.RenderToBookEndPages());
						// The page turn plays only after both sides have been rendered from the
						// final layouts.
						yield return StartCoroutine(bookController.NextPage());
						// Disable the book camera view,
						// take the final page out of the book
						// and return the game views to active.
						bookController.BookCamera.enabled = false;
						bookController.CleanUp();

						// Show fast forwarding again after the book turn animation has finished.
						UIGameView.Instance.ShowFastForwardingWithDelay();
					}
					else
					{
						// Clean up any popups preparing to close in the tutorial.
						if (UIGameView.Instance.IsTutorialMode)
						{
							// Wait for popups to finish their close transition.
							yield return StartCoroutine(UIGameView.Instance.TutorialPanel.ClearPopups());
						}		

						// Configure all cards that might interfere.
						UIGameView.Instance.currentView.ClearAllCards();
						UIGameView.Instance.currentView.gameObject.SetActive(false);
						newTurnTakerView.gameObject.SetActive(true);

                        // If we are changing to a villain turn, we need to make sure the
                        // hero panels are actually ready to go, because they are going to be
                        // transitioned into view here first.
                        if (toPhaseTurnTaker.IsVillain)
                        {
                            foreach (UICharacterPanel panel in UIGameView.Instance.heroPanels.Values)
                            {
                                panel.cardLocation.gameObject.SetActive(true);
                                if (panel.cardLocation.scrollView != null)
                                {
                                    panel.cardLocation.scrollView.gameObject.SetActive(true);
                                    panel.cardLocation.scrollView.panel.alpha = 1f; // Since we will typically be ahead of the transition here
                                    // being delayed a frame, we don't really need to wait for a transition here, just set this to 1.
                                }
                            }
                        }

						// Configure new view for the new layout.
						newTurnTakerView.TransitionToLayout(toPhaseTurnTaker, true);
					}
				}
				else
				{
					// Opening phase only: all character panels are shown with no transition.
					foreach (UICharacterPanel panel in UIGameView.Instance.characterPanels.Values)
					{
						panel.gameObject.SetActive(true);
					}
				}
			}
			else if (toPhaseTurnTaker.IsHero && toPhaseTurnTaker != fromPhaseTurnTaker)
			{
				// Within the hero layout, a move to another hero rotates the panels instead of
				// flipping pages.
				yield return StartCoroutine(UIGameView.Instance.heroLayout.RotateCharacterPanels(fromPhaseTurnTaker, toPhaseTurnTaker, animated));
			}
			
			// Ensure render texture is enabled for the correct camera
			foreach (KeyValuePair<string, UICharacterPanel> kvp in UIGameView.Instance.characterPanels)
			{
				// Only the panel whose key matches the incoming turn taker's identifier keeps its
				// render texture on.
				bool enabled = toPhaseTurnTaker.Identifier == kvp.Key;
				kvp.Value.SetRenderTextureEnabled(enabled, animated);
			}

			// If we're on the start of the turn spawn the cards, but only
			// if we didn't already spawn them for the transition.
			if (toPhase.Phase == Phase.Start && fromPhase != null && spawnCards)
			{
				yield return StartCoroutine(newTurnTakerView.SpawnCardsForLayout(toPhaseTurnTaker, false));
			}

			// Make note of the current view
			UIGameView.Instance.currentView = newTurnTakerView;

			// Refresh tutorial and show new popups
			if (UIGameView.Instance.IsTutorialMode)
			{
				yield return StartCoroutine(UIGameView.Instance.HandleTutorialTurnPhaseChange(phaseChangeAction, false));
			}

			UIGameView.Instance.SetUserInteractionEnabled(true);
		}
	}
}
