using Handelabra.Sentinels.Engine.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	/// <summary>
	/// Connects one UI element to one answer of a decision. A click is either delayed through a
	/// single-click coroutine or handled at once, then ends in Choose or in the OnSelected event.
	/// Offline, Choose applies the answer to the decision directly. In a multiplayer room it sends
	/// the answer instead. Update keeps the vote marker showing which players back this answer.
	/// </summary>
	public class UIDecisionAnswer : MonoBehaviour
	{	
		public UIDecisionPresentation DecisionPresentation;
		/// <summary>
		/// Null means no specific answer; Choose then skips or auto-decides the decision.
		/// </summary>
		public int? AnswerIndex;

		public bool AllowClick = false;
		public bool AllowDragDrop = false;
		public bool AllowSelect = false;
		public bool IsConfirmation = false;
		public bool SupportDoubleClick = true;

		public UIVoteMarker VoteMarker;

		private void Update()
		{
			if (VoteMarker != null && MultiplayerManager.IsInRoom)
			{
				// Runs every frame while in a room and shows only the non-AFK players voting for
				// this answer.
				var playersVotingForAnswer = MultiplayerManager.Instance.DecisionManager.GetPlayersVotingForAnswer(this);
				var showAsUnilateral = DecisionPresentation.AllowedToMakeDecisionUnilaterally || DecisionPresentation.IsUnilateralDecisionForAnotherPlayer;
				VoteMarker.ShowVotesForPlayers(playersVotingForAnswer.Where(p => !MultiplayerManager.IsAfk(p)), showAsUnilateral);
			}
		}

		private void Destroy()
		{
			if (VoteMarker != null)
			{
				VoteMarker.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Raised instead of choosing when AllowSelect is set and AllowClick is not.
		/// </summary>
		public event Action<UIDecisionAnswer> OnSelected;
		
		public void OnClick()
		{
			// Support mouse (-1), touch and Amazon FireTV Remote (-100)
			if (UICamera.currentTouchID == -1 || UICamera.currentTouchID == -100 || UICamera.currentScheme == UICamera.ControlScheme.Touch)
			{
				// With double-click support, the choice waits SingleClickDelay in a coroutine
				// started by name. Input with the -100 ID skips the wait.
				if (SupportDoubleClick && UICamera.currentTouchID != -100)
				{
					DebugLogger.Log("UIDecisionAnswer OnClick()");
					StartCoroutine("SingleClick");
				}
				else if (AllowClick)
				{
					EffectsHelper.PlaySelectEffect();
					// IsConfirmation answers are reported as a double click. Choose uses the
					// interaction only for offline analytics.
					Choose(IsConfirmation ? DecisionAnswerInteraction.DoubleClick : DecisionAnswerInteraction.SingleClick);
				}
				else if (AllowSelect)
				{
					if (OnSelected != null)
					{
						OnSelected(this);
					}
				}
			}
		}

		private IEnumerator SingleClick()
		{
			yield return new WaitForSeconds(GameConstants.SingleClickDelay);

			// The flags are read after the delay, so changes made during the wait decide the
			// outcome.
			if (AllowClick)
			{
				EffectsHelper.PlaySelectEffect();
				Choose(IsConfirmation ? DecisionAnswerInteraction.DoubleClick : DecisionAnswerInteraction.SingleClick); 
			}
			else if (AllowSelect)
			{
				if (OnSelected != null)
				{
					OnSelected(this);
				}
			}
			else
			{
				Debug.LogWarning("Click not allowed for this decision.");
			}		
		}

		public void Choose(DecisionAnswerInteraction interaction)
		{
			// The tutorial is told about the decision even if it is already completed.
			if (UIGameView.Instance.IsTutorialMode)
			{
				UIGameView.Instance.TutorialPanel.DecisionCompleted(DecisionPresentation);
			}

			// A completed decision ignores further answers, such as a delayed click arriving late.
			if (DecisionPresentation.Decision.Completed)
			{
				return;
			}

			if (!MultiplayerManager.IsInRoom)
			{
				Analytics.LogDecisionAnswered(this, interaction);

				// Offline precedence: a given index wins, then skipping an optional decision, then
				// auto-deciding.
				if (AnswerIndex.HasValue)
				{
					Debug.Log("Choosing index " + AnswerIndex);
					DecisionPresentation.Decision.ChooseIndex(AnswerIndex.Value);
				}
				else if (DecisionPresentation.Decision.IsOptional)
				{
					DecisionPresentation.Decision.Skip();
				}
				else if (DecisionPresentation.Decision.AllowAutoDecide)
				{
					DecisionPresentation.Decision.AutoDecide();
				}
				else
				{
					Debug.LogWarning("Null answer index for decision that cannot be skipped or auto-decided");
				}
			}
			else
			{
				// In a room the answer is sent instead of applied here, after clearing AFK state
				// and stopping the decision timer.
				MultiplayerManager.ClearAfk();
				UIGameView.Instance.StopDecisionTimer();

				var selectedAndAllow = DecisionPresentation.AllowedToMakeDecisionUnilaterally;
				var unilateral = DecisionPresentation.IsUnilateralDecisionForAnotherPlayer;
				// Both flags hold only when AnswerIndex is null, and both can be true together.
				// Offline, the skip would win.
				var autoDecide = AnswerIndex == null && DecisionPresentation.Decision.AllowAutoDecide;
				var skip = AnswerIndex == null && DecisionPresentation.Decision.IsOptional;
				MultiplayerManager.SendDecisionAnswer(DecisionPresentation.Decision.DecisionIdentifier, !selectedAndAllow, AnswerIndex, autoDecide, skip, selectedAndAllow, unilateral);
			}
		}
	}
}
