using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public partial class UIDecisionWindow
	{
		/// <summary>
		/// Lays out the choices as small cards, one per frame, each answering with its index in
		/// the decision's choices (a card with several powers appears once per power). Damage
		/// decisions show the damage before any choice is made; when a hero picks among hero and
		/// non-hero targets, the hero ones wait behind the show-all button. An optional decision
		/// ends with a skip card.
		/// </summary>
		private IEnumerator AddChoices()
		{
			UIDecisionPresentation presentation = this._presentation;
			SelectCardDecision selectCard = presentation.Decision as SelectCardDecision;
			IEnumerable<Card> shownCards = presentation.CardChoices;

			if (selectCard != null)
			{
				this.ShowDamageBeforeSelection(selectCard);
				SelectTargetDecision selectTarget = selectCard as SelectTargetDecision;
				Card damageSource = (selectTarget != null) ? selectTarget.DamageSource : null;
				if (this.ShouldHideHeroCards(selectCard, damageSource))
				{
					shownCards = this.HideHeroCards(selectCard, "show hero targets");
				}
			}

			bool arrowShown = false;
			List<Card> choices = presentation.CardChoices.ToList();
			for (int i = 0; i < choices.Count; i++)
			{
				Card card = choices[i];
				if (!shownCards.Contains(card))
				{
					continue;
				}
				UICardView cardView = this.AddCardView(card, presentation, i);
				if (UIGameView.Instance.IsTutorialMode && !arrowShown && presentation.RestrictedCardChoices != null && presentation.RestrictedCardChoices.Contains(card))
				{
					UIGameView.Instance.ShowTutorialHintArrow(cardView.gameObject, presentation);
					arrowShown = true;
				}
				this.decisionCardLocation.RepositionContainer();
				yield return null;
			}

			if (presentation.AllowSkip && this.SkipButtonSmallCardPrefab != null)
			{
				UICardView skipView = this.AddSkipCardView(presentation);
				if (UIGameView.Instance.IsTutorialMode && presentation.RestrictedToSkip)
				{
					UIGameView.Instance.ShowTutorialHintArrow(skipView.gameObject, presentation);
				}
				this.decisionCardLocation.RepositionContainer();
			}

			this.UpdateKeyboardShortcuts();
			yield break;
		}

		/// <summary>
		/// The skip card is a small card without a card; its answer has no index, which skips.
		/// </summary>
		private UICardView AddSkipCardView(UIDecisionPresentation presentation)
		{
			Transform skipTransform = (Transform)GameObject.Instantiate(this.SkipButtonSmallCardPrefab);
			skipTransform.gameObject.SetActive(true);
			UICardView cardView = skipTransform.GetComponent<UICardView>();
			this.decisionCardLocation.AddExistingCardView(cardView, UICardLocation.DepthLocation.TOP);
			if (cardView.TitleLabel != null)
			{
				cardView.TitleLabel.text = presentation.SkipText;
			}
			UIDecisionAnswer answer = NGUITools.AddMissingComponent<UIDecisionAnswer>(cardView.gameObject);
			answer.VoteMarker = cardView.VoteMarker;
			answer.DecisionPresentation = presentation;
			answer.AnswerIndex = null;
			answer.AllowSelect = true;
			answer.OnSelected += new Action<UIDecisionAnswer>(this.OnAnswerSelected);
			cardView.gameObject.name = "Skip";
			this.decisionObjects.Add(cardView.gameObject);
			return cardView;
		}

		/// <summary>
		/// The damage the choice is about, as it stands before any card is picked: a target
		/// selection's own damage, the pending damage action, or the first of the damage
		/// instances the decision lists.
		/// </summary>
		private void ShowDamageBeforeSelection(SelectCardDecision selectCard)
		{
			SelectTargetDecision selectTarget = selectCard as SelectTargetDecision;
			DealDamageAction pendingDamage = selectCard.GameAction as DealDamageAction;
			if (selectTarget != null && selectTarget.DynamicAmount != null)
			{
				this.DamageContainer.SetActive(true);
				this.ShowOriginalDamage(selectTarget, 0);
			}
			else if (pendingDamage != null)
			{
				this.DamageContainer.SetActive(true);
				this.ShowOriginalDamage(pendingDamage.DynamicOriginalAmount, new DamageType?(pendingDamage.OriginalDamageType), new bool?(pendingDamage.IsIrreducible), false, false);
			}
			else if (selectCard.DealDamageInfo != null && selectCard.DealDamageInfo.Any())
			{
				DealDamageAction damage = selectCard.DealDamageInfo.First();
				this.DamageContainer.SetActive(true);
				this.ShowOriginalDamage(damage.DynamicOriginalAmount, new DamageType?(damage.OriginalDamageType), new bool?(damage.IsIrreducible), false, false);
			}
		}
	}
}
