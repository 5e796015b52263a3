/*
 * Yes/no decision dialog. ShowDecision fills in the question, fades the dialog in, loads the
 * hero's picture and connects both answers to the presentation, with Yes as index 1 and No as
 * index 0. A click either animates the chosen button and sends the answer once the fade ends, or
 * sends it at once. Clear undoes the animation state so the dialog can be shown again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIYesNoDialog : UIDecisionDialog
	{
		void Start ()
		{
			// Sets the full card scale factor inherited from the base dialog.
			this._fullCardScaleFactor = 0.4f;
		}

		public UIFadePanel fadeWidget;

		public UITexture characterTexture;

		public YesNoDecision yesNoDecision;

		public UILabel questionLabel;

		public UISprite YesButton;

		public UIDecisionAnswer YesAnswer;

		public UISprite NoButton;

		public UIDecisionAnswer NoAnswer;

		public override void Clear()
		{
			base.Clear();
			MemoryHelper.UnloadTexture(this.characterTexture);
			foreach (UISprite answerButton in new UISprite[] {
				this.YesButton,
				this.NoButton
			})
			{
				// Removes the tweens left by AnimateButtons (the 1.3 scale and the fade to 0) and
				// resets alpha and scale. A reused dialog then starts with both buttons at full
				// size and fully visible.
				UITweener[] components = answerButton.GetComponents<UITweener>();
				foreach (UITweener uiTweenComponent in components)
				{
					GameObject.Destroy(uiTweenComponent);
				}
				answerButton.alpha = 1f;
				answerButton.transform.localScale = Vector3.one;
			}
			// Both buttons go back to their normal sprite names; clicking one sets its pressed sprite
			// name again anyway.
			this.YesButton.spriteName = this.YesButton.GetComponent<UIButton>().normalSprite;
			this.NoButton.spriteName = this.NoButton.GetComponent<UIButton>().normalSprite;
		}

		public override void ShowDecision(UIDecisionPresentation presentation)
		{
			base.ShowDecision(presentation);
			this.yesNoDecision = presentation.Decision as YesNoDecision;
			this.UpdateQuestionLabel(presentation);
			this.fadeWidget.StartFadeIn();
			// Without a hero controller the picture is not loaded and only a warning is logged.
			if (this.yesNoDecision.HeroTurnTakerController != null)
			{
				TurnTaker hero = this.yesNoDecision.HeroTurnTakerController.TurnTaker;
				ResourceHelper.LoadYesNoDialogTexture(this.characterTexture, hero.CharacterCard);
			}
			else
			{
				Debug.LogWarning("YesNoDialog shown without a hero!");
			}

			if (presentation.RestrictedAnswerIndex.HasValue)
			{
				// A restricted index allows only one answer: 1 enables only Yes, and any other
				// value enables only No. In tutorial mode the hint arrow always points at the Yes
				// button.
				bool newYesState = presentation.RestrictedAnswerIndex.Value == 1;
				YesButton.GetComponent<UIButton>().isEnabled = newYesState;
				NoButton.GetComponent<UIButton>().isEnabled = !newYesState;

				if (UIGameView.Instance.IsTutorialMode)
				{
					UIGameView.Instance.ShowTutorialHintArrow(YesButton.gameObject, presentation);
				}
			}
			else
			{
				YesButton.GetComponent<UIButton>().isEnabled = true;
				NoButton.GetComponent<UIButton>().isEnabled = true;
			}

			this.YesAnswer.DecisionPresentation = presentation;
			this.YesAnswer.AnswerIndex = 1;

			this.NoAnswer.DecisionPresentation = presentation;
			this.NoAnswer.AnswerIndex = 0;
		}

		private IEnumerator StressTestChooseAnswer(IDecision decision)
		{
			yield return new WaitForSeconds(1);
			decision.ChooseIndex(1);
		}

		public void YesButtonClicked()
		{
			AnimateButtons(this.YesAnswer, this.YesButton, this.NoButton, "YesPressed");
		}

		public void NoButtonClicked()
		{
			AnimateButtons(this.NoAnswer, this.NoButton, this.YesButton, "NoPressed");
		}

		private void AnimateButtons(UIDecisionAnswer answer, UISprite chosen, UISprite notChosen, string spriteName)
		{
			// Only a player allowed to decide alone gets the animation. The chosen button takes
			// the pressed sprite and grows to 1.3 scale while the other fades out, and the answer
			// is sent after the same fade duration.
			if (answer.DecisionPresentation.AllowedToMakeDecisionUnilaterally)
			{
				chosen.spriteName = spriteName;
				float delay = GameConstants.YesNoDialogButtonFadeDuration;
				TweenScale.Begin(chosen.gameObject, delay, new Vector3(1.3f, 1.3f, 1.3f));
				TweenAlpha.Begin(notChosen.gameObject, delay, 0f);
				StartCoroutine(ChooseAnswerAfterDelay(answer, delay));
			}
			else
			{
				// Just send the message.
				answer.Choose(DecisionAnswerInteraction.Clicked);
			}
		}
		private IEnumerator ChooseAnswerAfterDelay(UIDecisionAnswer answer, float delay)
		{
			yield return new WaitForSeconds(delay);
			answer.Choose(DecisionAnswerInteraction.Clicked);
			// hide tutorial hint arrow
			UIGameView.Instance.RemoveTutorialHintArrow();
		}

        // update presentation text while dialog is up
        public override void UpdatePresentationText()
        {
            if (_presentation != null)
            {
                _presentation.UpdatePresentationText();
                this.UpdateQuestionLabel(_presentation);
            }
        }

		private void UpdateQuestionLabel(UIDecisionPresentation presentation)
		{
			string text = presentation.Question;
			// For voting presentations, the voting text replaces the question.
			if (this.ShouldUseVotingTitle(presentation))
			{
				text = presentation.TextForVotingPlayers;
			}
			this.questionLabel.text = text;
		}
	}
}
