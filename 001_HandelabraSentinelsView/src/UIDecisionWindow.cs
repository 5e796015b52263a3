/*
 * Drives a decision window in which the player picks a card or a power. ShowDecision sets the
 * auto-decide and confirm labels and starts adding choice cards. Each card view gets a
 * UIDecisionAnswer that reports clicks to OnAnswerSelected. That method highlights the pick,
 * builds a full-size confirmation card (or a skip panel), attaches confirm answers carrying the
 * same answer index, and fills the damage preview through UpdateCalculationTable. The damage
 * preview can be paged through follow-up damage with GoToDamagePreviewPage. Clear tears this state
 * down, stopping coroutines first so no choice views are added after the list is emptied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public partial class UIDecisionWindow : UIDecisionDialog
	{
		public override void ShowDecision(UIDecisionPresentation presentation)
		{
			// hiddenCards is reset so a "show all targets" list left over from an earlier decision
			// is not offered again.
			base.ShowDecision(presentation);
			this.hiddenCards = null;
			this.ShowAllTargetsButton.gameObject.SetActive(false);
			NGUITools.SetActive(this.AutoDecideButton.gameObject, presentation.AllowAutoDecide);
			NGUITools.SetActive(this.AutoDecideAnswer.VoteMarker.gameObject, false);
			if (presentation.AllowAutoDecide)
			{
				this.AutoDecideLabel.text = presentation.AutoDecideText;
				this.AutoDecideAnswer.DecisionPresentation = presentation;
				if(UIGameView.Instance.IsTutorialMode)
                {
					UIGameView.Instance.ShowTutorialHintArrow(this.AutoDecideButton.gameObject, presentation);
				}
			}
			// The confirm label depends on who may act. A player allowed to decide alone gets
			// "confirm". When the decision belongs to a hero whose player is not AFK, others can
			// only "suggest". Otherwise the label falls back to "vote".
			if (presentation.AllowedToMakeDecisionUnilaterally)
			{
				this.ConfirmButtonLabel.text = "confirm";
			}
			else if (presentation.Decision.HeroTurnTakerController != null && !MultiplayerManager.IsAfk(presentation.Decision.HeroTurnTakerController.HeroTurnTaker))
			{
				this.ConfirmButtonLabel.text = "suggest";
			}
			else
			{
				this.ConfirmButtonLabel.text = "vote";
			}
			this.decisionCardLocation.CombineMultipleCopies = presentation.CombineMultipleCardCopies;
			// Only card selections and power uses are laid out here. Power uses are included
			// because they are also presented as card views. Any other decision type is only
			// logged and shows no choices.
			if (presentation.Decision is SelectCardDecision || presentation.Decision is UsePowerDecision)
			{
				this.scrollView.ResetPosition();
				base.StartCoroutine(this.AddChoices());
				return;
			}
			Debug.LogWarning("Unhandled decision in ShowDecision: " + presentation.Decision);
		}

		/// <summary>
		/// Adds a card view to the choice strip and makes it clickable as answer number
		/// answerIndex. answerIndex must have a value, because .Value is read directly. The index
		/// is also appended to the object name, so copies of the same card get distinct names. The
		/// object is recorded in decisionObjects so OnAnswerSelected can highlight it.
		/// </summary>
		private UICardView AddCardView(Card card, UIDecisionPresentation presentation, int? answerIndex)
		{
			UICardView cardView = this.decisionCardLocation.AddCardViewForCard(card, UICardLocation.DepthLocation.TOP, true, true, true);
			GameObject cardViewObject = cardView.gameObject;
			UIDecisionAnswer answer = NGUITools.AddMissingComponent<UIDecisionAnswer>(cardViewObject);
			answer.VoteMarker = cardView.VoteMarker;
			answer.DecisionPresentation = presentation;
			answer.AnswerIndex = new int?(answerIndex.Value);
			answer.AllowSelect = true;
			answer.OnSelected += new Action<UIDecisionAnswer>(this.OnAnswerSelected);
			cardViewObject.name += answer.AnswerIndex.Value.ToString();
			this.decisionObjects.Add(cardViewObject);
			return cardView;
		}

		/// <summary>
		/// Waits one second, then resolves the decision without the player: it auto-decides when
		/// the decision allows that, otherwise it takes choice 0.
		/// </summary>
		private IEnumerator StressTestChooseAnswer(IDecision decision)
		{
			yield return new WaitForSeconds(1f);
			if (decision.AllowAutoDecide)
			{
				decision.AutoDecide();
			}
			else
			{
				decision.ChooseIndex(0);
			}
			yield break;
		}

		/// <summary>
		/// With a damage source, returns true when that source is a hero and the choices mix hero
		/// and non-hero cards. Without one, it also requires the selection type to be HeroTarget or
		/// HeroToDealDamage and the card causing the decision to be a hero.
		/// </summary>
		private bool ShouldHideHeroCards(SelectCardDecision selectCard, Card damageSource = null)
		{
			if (damageSource != null)
			{
				return damageSource.IsHero && selectCard.Choices.Any((Card c) => !c.IsHero) && selectCard.Choices.Any((Card c) => c.IsHero);
			}
			return (selectCard.SelectionType == SelectionType.HeroTarget || selectCard.SelectionType == SelectionType.HeroToDealDamage) && selectCard.CardSource != null && selectCard.CardSource.Card.IsHero && selectCard.Choices.Any((Card c) => !c.IsHero) && selectCard.Choices.Any((Card c) => c.IsHero);
		}

		/// <summary>
		/// Returns only the non-hero choices for immediate display. Every other choice goes into
		/// hiddenCards, to be added later by ShowAllTargets. Except yields distinct cards and is
		/// evaluated lazily when hiddenCards is enumerated. The button that reveals the hidden
		/// cards is labelled with buttonText and shown only outside tutorial mode.
		/// </summary>
		private IEnumerable<Card> HideHeroCards(SelectCardDecision selectCard, string buttonText)
		{
			IEnumerable<Card> heroCards = from c in selectCard.Choices
			where !c.IsHero
			select c;
			this.hiddenCards = selectCard.Choices.Except(heroCards);
			if (!UIGameView.Instance.IsTutorialMode)
			{
				UILabel firstOrDefault = this.ShowAllTargetsButton.GetComponentsInChildren<UILabel>(true).FirstOrDefault<UILabel>();
				if (firstOrDefault != null)
				{
					firstOrDefault.text = buttonText;
				}
				this.ShowAllTargetsButton.gameObject.SetActive(true);
			}
			return heroCards;
		}

		/// <summary>
		/// Scales a full card so its height is 36% of the screen height, the same factor as
		/// FullCardScale. The card's top is anchored at 95% of the container, and its other edges
		/// are reset. Example: a 1000-unit widget with pixel adjustment 1 on a 1080-pixel screen
		/// gets scale 388.8 / 1000 = 0.3888.
		/// </summary>
		protected override void PositionFullCardView(UICardView view, GameObject container)
		{
			if (view != null)
			{
				UIWidget uiwidget = view.resizeWidget;
				uiwidget.topAnchor.target = container.transform;
				uiwidget.topAnchor.relative = 0.95f;
				uiwidget.leftAnchor = new UIRect.AnchorPoint();
				uiwidget.rightAnchor = new UIRect.AnchorPoint(1f);
				uiwidget.bottomAnchor = new UIRect.AnchorPoint();
				uiwidget.ResetAndUpdateAnchors();
				float num = (float)uiwidget.height / UIRoot.GetPixelSizeAdjustment(view.gameObject);
				float num2 = (float)Screen.height * 0.36f;
				float num3 = num2 / num;
				view.transform.localScale = new Vector3(num3, num3, 1f);
			}
		}

		/// <summary>
		/// Shows the unmodified damage for a target selection, without preview rules applied. Page
		/// 0 is the selection's own damage, and page k (k ≥ 1) is follow-up entry k-1. With two
		/// follow-ups: page 0 and page 1 show Next because 2 &gt; page, and page 2 does not. Pages
		/// 1 and 2 show Previous.
		/// </summary>
		private void ShowOriginalDamage(SelectTargetDecision selectTarget, int damagePage = 0)
		{
			this.CurrentDamagePreviewPage = damagePage;
			Func<Card, int?> dynamicAmount = selectTarget.DynamicAmount;
			DamageType? damageType = selectTarget.DamageType;
			bool irreducible = selectTarget.IsIrreducible;
			bool showPreviousButton = false;
			bool showNextButton = false;
			if (selectTarget.FollowUpDamageInformation != null)
			{
				if (selectTarget.FollowUpDamageInformation.Count() > damagePage)
				{
					showNextButton = true;
				}

				// A page beyond the follow-up count keeps the selection's own amount, type and
				// irreducibility.
				if (damagePage > 0 && selectTarget.FollowUpDamageInformation.Count() >= damagePage)
				{
					DealDamageAction followUp = selectTarget.FollowUpDamageInformation.ElementAt(damagePage - 1);
					showPreviousButton = damagePage > 0;
					dynamicAmount = followUp.DynamicAmount;
					damageType = followUp.DamageType;
					irreducible = followUp.IsIrreducible;
				}
			}
			this.ShowOriginalDamage(dynamicAmount, damageType, new bool?(irreducible), showPreviousButton, showNextButton);
		}

		/// <summary>
		/// Sets the damage readout without a target-specific calculation. amount is called with a
		/// null card to get a base value, and the label shows "?" when either the function or its
		/// result is null. The gradient is reset to "unchanged" so no earlier increase or reduction
		/// colouring lingers.
		/// </summary>
		private void ShowOriginalDamage(Func<Card, int?> amount, DamageType? damageType, bool? isIrreducible, bool showPreviousButton = false, bool showNextButton = false)
		{
			this.DamagePreviewNextButton.gameObject.SetActive(showNextButton);
			this.DamagePreviewPreviousButton.gameObject.SetActive(showPreviousButton);
			if (damageType != null)
			{
				this.DamageTypeSprite.spriteName = damageType.ToString();
			}
			else
			{
				this.DamageTypeSprite.spriteName = null;
			}
			// A null irreducibility flag is treated as reducible.
			if (isIrreducible != null && isIrreducible.Value)
			{
				this.DamageAmountLabel.effectColor = GameConstants.DamageIrreducibleOutlineColor;
			}
			else
			{
				this.DamageAmountLabel.effectColor = GameConstants.DamageNormalOutlineColor;
			}
			this.DamageAmountLabel.gradientTop = GameConstants.DamageUnchangedTopColor;
			this.DamageAmountLabel.gradientBottom = GameConstants.DamageUnchangedBottomColor;
			if (amount != null && amount(null) != null)
			{
				this.DamageAmountLabel.text = amount(null).Value.ToString();
			}
			else
			{
				this.DamageAmountLabel.text = "?";
			}
		}

		/// <summary>
		/// Entry point for the preview paging buttons. When a confirmation card exists, the full
		/// calculation is redone for that card. With no card chosen yet, a target selection pages
		/// through its original damage. Any other decision resets paging to 0 and hides both
		/// buttons.
		/// </summary>
		public void GoToDamagePreviewPage(int damagePage)
		{
			if (this.cardConfirmView != null)
			{
				this.UpdateCalculationTable(this.cardConfirmView, damagePage);
				return;
			}
			if (this._presentation.Decision is SelectTargetDecision)
			{
				this.ShowOriginalDamage(this._presentation.Decision as SelectTargetDecision, damagePage);
				return;
			}
			this.CurrentDamagePreviewPage = 0;
			this.DamagePreviewPreviousButton.gameObject.SetActive(false);
			this.DamagePreviewNextButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Rebuilds the damage preview for the card in cardView at the given page. First it picks
		/// the damage source, target, amount function, type, irreducibility and hit count from one
		/// of three sources. Then it asks the game controller for preview results and renders them.
		/// Paging state is cleared up front and only restored when a Previous button is shown. So
		/// after this call, CurrentDamagePreviewPage is 0 on the first page.
		/// </summary>
		private void UpdateCalculationTable(UICardView cardView, int damagePage = 0)
		{
			this.CurrentDamagePreviewPage = 0;
			this.DamagePreviewPreviousButton.gameObject.SetActive(false);
			this.DamagePreviewNextButton.gameObject.SetActive(false);
			bool showNextButton = false;
			bool showPreviousButton = false;
			// By default the selected card is the damage target. The amount function returns null
			// for every card until a damage source below replaces it.
			if (this._presentation.Decision is SelectCardDecision)
			{
				SelectCardDecision selectCard = this._presentation.Decision as SelectCardDecision;
				Card damageSource = null;
				Card damageTarget = cardView.Card;
				Func<Card, int?> dynamicAmount = delegate (Card c)
				{
					return null;
				};
				var damageType = default(DamageType?);
				var isIrreducible = default(bool?);
				Func<Card, int?> dynamicTimes = null;
				if (selectCard is SelectTargetDecision)
				{
					SelectTargetDecision selectTarget = this._presentation.Decision as SelectTargetDecision;
					// Pages above 0 read follow-up damage. When the per-target dynamic list and
					// the static list both cover the page, the dynamic list wins. Page k again
					// maps to element k-1.
					if (damagePage > 0 && ((selectTarget.FollowUpDamageInformation != null && selectTarget.FollowUpDamageInformation.Count() >= damagePage) || (selectTarget.DynamicFollowUpDamageInformation != null && selectTarget.DynamicFollowUpDamageInformation.Invoke(damageTarget) != null && selectTarget.DynamicFollowUpDamageInformation.Invoke(damageTarget).Count() >= damagePage)))
					{
						DealDamageAction followUp = null;
						if (selectTarget.DynamicFollowUpDamageInformation != null && selectTarget.DynamicFollowUpDamageInformation.Invoke(damageTarget) != null && selectTarget.DynamicFollowUpDamageInformation.Invoke(damageTarget).Count() >= damagePage)
						{
							followUp = selectTarget.DynamicFollowUpDamageInformation.Invoke(damageTarget).ElementAt(damagePage - 1);
						}
						else if (selectTarget.FollowUpDamageInformation != null && selectTarget.FollowUpDamageInformation.Count() >= damagePage)
						{
							followUp = selectTarget.FollowUpDamageInformation.ElementAt(damagePage - 1);
						}
						if (followUp != null)
						{
							damageSource = followUp.DamageSource;
							dynamicAmount = followUp.DynamicAmount;
							damageType = new DamageType?(followUp.DamageType);
							isIrreducible = new bool?(followUp.IsIrreducible);
						}
						else
						{
							Debug.LogWarning("FollowUpDamageInfo was provided, but the information is out of page bounds!");
						}
						showPreviousButton = true;
					}
					else
					{
						// A target selection with no damage source of its own treats the selected
						// card as the one dealing damage. The target then comes from the
						// decision's DealDamageAction when there is one.
						if (selectTarget.DamageSource != null)
						{
							damageSource = selectTarget.DamageSource;
						}
						else
						{
							damageSource = cardView.Card;
							if (selectCard.GameAction != null && selectCard.GameAction is DealDamageAction)
							{
								DealDamageAction dealDamageAction2 = selectCard.GameAction as DealDamageAction;
								damageTarget = dealDamageAction2.Target;
							}
						}
						dynamicAmount = selectTarget.DynamicAmount;
						damageType = selectTarget.DamageType;
						isIrreducible = new bool?(selectTarget.IsIrreducible);
						dynamicTimes = selectTarget.DynamicNumberOfTimes;
					}
					// Next is offered while a later follow-up page exists in either list. For
					// example, one follow-up enables Next on page 0 only.
					if ((selectTarget.FollowUpDamageInformation != null && selectTarget.FollowUpDamageInformation.Count() > damagePage) || (selectTarget.DynamicFollowUpDamageInformation != null && selectTarget.DynamicFollowUpDamageInformation.Invoke(damageTarget) != null && selectTarget.DynamicFollowUpDamageInformation.Invoke(damageTarget).Count() > damagePage))
					{
						showNextButton = true;
					}
				}
				else if (selectCard.GameAction != null && selectCard.GameAction is DealDamageAction)
				{
					DealDamageAction dealDamageAction3 = selectCard.GameAction as DealDamageAction;
					damageSource = dealDamageAction3.DamageSource;
					if (damageSource == null)
					{
						damageSource = cardView.Card;
						damageTarget = dealDamageAction3.Target;
					}
					dynamicAmount = dealDamageAction3.DynamicOriginalAmount;
					damageType = new DamageType?(dealDamageAction3.OriginalDamageType);
					isIrreducible = new bool?(dealDamageAction3.IsIrreducible);
				}
				else if (selectCard.DealDamageInfo != null && selectCard.DealDamageInfo.Count() > damagePage)
				{
					DealDamageAction damage = selectCard.DealDamageInfo.ElementAt(damagePage);
					if (damage != null)
					{
						damageSource = damage.DamageSource;
						if (damageSource == null)
						{
							damageSource = cardView.Card;
							damageTarget = damage.Target;
						}
						dynamicAmount = damage.DynamicOriginalAmount;
						damageType = new DamageType?(damage.OriginalDamageType);
						isIrreducible = new bool?(damage.IsIrreducible);
					}
					if (damagePage > 0)
					{
						showPreviousButton = true;
					}
					if (selectCard.DealDamageInfo.Count() - 1 > damagePage)
					{
						showNextButton = true;
					}
				}
				if (showNextButton)
				{
					this.DamagePreviewNextButton.gameObject.SetActive(true);
				}
				if (showPreviousButton)
				{
					this.DamagePreviewPreviousButton.gameObject.SetActive(true);
					this.CurrentDamagePreviewPage = damagePage;
				}
				// Old modifier entries are removed before any new ones are added, so the list
				// reflects only this page.
				this.DamageModifierList.Clear();
				// A calculated preview needs all five inputs. Without a target or source, the else
				// branch below shows only the original damage.
				if (damageTarget != null && damageSource != null && dynamicAmount != null && damageType != null && isIrreducible != null)
				{
					IEnumerable<DamagePreviewResult> previews = null;
					// A preview failure is logged and handled as a null result, so the window
					// still shows the original amount.
					try
					{
						previews = UIGameView.Instance.GameController.GetDamagePreviewResults(damageSource, damageTarget, dynamicAmount, damageType.Value, isIrreducible.Value, selectCard.CardSource);
					}
					catch (Exception ex)
					{
						Debug.LogException(ex, this);
					}
					// The preview count selects the display. Null shows the original damage with a
					// placeholder note, and zero shows the original damage with a failure note.
					// Exactly one gives the full breakdown, and more than one shows the original
					// damage marked as multiple possibilities.
					if (previews == null)
					{
						this.ShowOriginalDamage(dynamicAmount, damageType, isIrreducible, false, false);
						this.DamageModifierList.AddDamagePreviewEntry("We're working on this one!");
					}
					else if (previews.Count<DamagePreviewResult>() == 0)
					{
						this.ShowOriginalDamage(dynamicAmount, damageType, isIrreducible, false, false);
						this.DamageModifierList.AddDamagePreviewEntry("Could not calculate preview.");
					}
					else if (previews.Count<DamagePreviewResult>() == 1)
					{
						DamagePreviewResult preview = previews.First<DamagePreviewResult>();
						Debug.Log("Preview result: " + preview.Amount);
						// The original amount for this target is the baseline for choosing the
						// increase, reduce or unchanged colours.
						int? originalAmount = dynamicAmount(damageTarget);
						if (preview.DealDamageAction.IsIrreducible || isIrreducible.Value)
						{
							this.DamageAmountLabel.effectColor = GameConstants.DamageIrreducibleOutlineColor;
						}
						else
						{
							this.DamageAmountLabel.effectColor = GameConstants.DamageNormalOutlineColor;
						}
						if (preview.Amount != null && originalAmount != null)
						{
							// The previewed amount is multiplied by the per-target hit count when
							// one exists. It is compared with the baseline before negatives are
							// clamped. Example: preview 1 against original 2 gives the reduce
							// colours and shows 1. A preview of -1 also gets the reduce colours
							// but shows 0.
							int modified = preview.Amount.Value;
							if (dynamicTimes != null)
							{
								if (dynamicTimes(damageTarget) != null)
								{
									modified *= dynamicTimes(damageTarget).Value;
								}
							}
							if (modified > originalAmount.Value)
							{
								this.DamageAmountLabel.gradientTop = GameConstants.DamageIncreaseTopColor;
								this.DamageAmountLabel.gradientBottom = GameConstants.DamageIncreaseBottomColor;
							}
							else if (modified < originalAmount.Value)
							{
								this.DamageAmountLabel.gradientTop = GameConstants.DamageReduceTopColor;
								this.DamageAmountLabel.gradientBottom = GameConstants.DamageReduceBottomColor;
							}
							else
							{
								this.DamageAmountLabel.gradientTop = GameConstants.DamageUnchangedTopColor;
								this.DamageAmountLabel.gradientBottom = GameConstants.DamageUnchangedBottomColor;
							}
							if (modified < 0)
							{
								modified = 0;
							}
							this.DamageAmountLabel.text = modified.ToString();
						}
						else
						{
							this.DamageAmountLabel.gradientTop = GameConstants.DamageUnchangedTopColor;
							this.DamageAmountLabel.gradientBottom = GameConstants.DamageUnchangedBottomColor;
							this.DamageAmountLabel.text = "?";
						}
						if (preview.DamageType != null)
						{
							this.DamageTypeSprite.spriteName = preview.DamageType.ToString();
						}
						else
						{
							this.DamageTypeSprite.spriteName = null;
						}
						// Actions that were removed by a redirect are skipped, unless they are
						// what triggered the redirect. Those triggering actions are still listed,
						// but greyed out further down.
						foreach (GameAction gameAction in preview.OrderedGameActions)
						{
							bool show = true;
							if (preview.IsActionRemovedAfterRedirect(gameAction) && !preview.IsActionConditionForRedirect(gameAction))
							{
								show = false;
							}
							if (show)
							{
								Debug.Log("Showing action " + gameAction);
								UIDamagePreviewEntry entry = null;
								// When the order of effects changes the outcome, each ordered
								// action's source card is listed with "OR" rows between them. The
								// loop then stops, so this alternative list is written once and no
								// per-action rows follow.
								if (preview.DoesOrderAffectOutcome && preview.OrderedGameActions.Count<GameAction>() > 1)
								{
									for (int i = 0; i < preview.OrderedGameActions.Count<GameAction>(); i++)
									{
										entry = this.DamageModifierList.AddDamagePreviewEntry(null);
										entry.ConfigureWithCard(preview.OrderedGameActions.ElementAt(i).CardSource.Card, null);
										if (i < preview.OrderedGameActions.Count<GameAction>() - 1)
										{
											entry = this.DamageModifierList.AddDamagePreviewEntry("OR");
											entry.ConfigureWithText("OR", NGUIText.Alignment.Center);
										}
									}
									break;
								}
								else
								{
									entry = this.DamageModifierList.AddDamagePreviewEntryForAction(gameAction, true);
								}
								if (entry != null && preview.IsActionRemovedAfterRedirect(gameAction))
								{
									entry.CardTitleLabel.color = GameConstants.DamageDisabledTopColor;
									entry.CardTitleLabel.gradientTop = GameConstants.DamageDisabledTopColor;
									entry.CardTitleLabel.gradientBottom = GameConstants.DamageDisabledBottomColor;
									entry.AmountLabel.color = GameConstants.DamageDisabledTopColor;
									entry.AmountLabel.gradientTop = GameConstants.DamageDisabledTopColor;
									entry.AmountLabel.gradientBottom = GameConstants.DamageDisabledBottomColor;
								}
							}
							// For each action visited in the loop, a multiplier row for the
							// decision's source card is added when the hit count for this target
							// exceeds 1.
							if (dynamicTimes != null)
							{
								if (dynamicTimes(damageTarget) != null)
								{
									if (dynamicTimes(damageTarget).Value > 1)
									{
										UIDamagePreviewEntry extra = this.DamageModifierList.AddDamagePreviewEntry(null);
										extra.ConfigureWithMultiplier(_presentation.Decision.CardSource.Card, dynamicTimes(damageTarget).Value);
									}
								}
							}
						}
					}
					else if (dynamicAmount != null && damageType != null && isIrreducible != null)
					{
						this.ShowOriginalDamage(dynamicAmount, damageType, isIrreducible, false, false);
						this.DamageModifierList.AddDamagePreviewEntry("Multiple Damage Possibilities");
					}
					// The modifier list is repositioned on the next frame, after all entries above
					// have been added.
					this.DamageModifierList.RepositionNextFrame();
				}
				else if (dynamicAmount != null && dynamicAmount != null && isIrreducible != null)
				{
					if (selectCard is SelectTargetDecision)
					{
						this.ShowOriginalDamage(selectCard as SelectTargetDecision, 0);
					}
					else
					{
						this.ShowOriginalDamage(dynamicAmount, damageType, isIrreducible, false, false);
					}
				}
			}
		}

		/// <summary>
		/// Handles a click on any choice. Only the clicked card view stays highlighted. For that
		/// card, selectability is checked: a card-less view is the skip answer, and it is allowed
		/// when no choices are restricted or the restriction is to skip. A selectable pick moves
		/// the confirmation area to this answer, and an unselectable one plays an error effect and
		/// removes the highlight again.
		/// </summary>
		private void OnAnswerSelected(UIDecisionAnswer answer)
		{
			using (List<GameObject>.Enumerator enumerator = this.decisionObjects.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					GameObject gameObject = enumerator.Current;
					UICardView cardView = gameObject.GetComponent<UICardView>();
					if (cardView != null)
					{
						bool flag = gameObject == answer.gameObject;
						cardView.SetHighlighted(flag);
						if (flag)
						{
							UIGameView.Instance.RemoveTutorialHintArrow();
							bool flag2 = false;
							if (cardView.Card == null)
							{
								flag2 = (_presentation.RestrictedCardChoices == null || _presentation.RestrictedToSkip);
							}
							else
							{
								flag2 = UIGameView.Instance.CanSelectCardForDecisionPresentation(cardView.Card, _presentation);
							}
							if (flag2)
							{
								if (UIGameView.Instance.IsTutorialMode)
								{
									UIGameView.Instance.RemoveTutorialHintArrow();
									UIGameView.Instance.ShowTutorialHintArrow(this.ConfirmButton.gameObject, this._presentation);
								}
								EffectsHelper.PlaySelectEffect();
								IDecision decision = answer.DecisionPresentation.Decision;
								IEnumerable<Power> powersUsing = null;
								if (MultiplayerManager.IsInRoom)
								{
									HeroTurnTakerController heroTurnTakerController = decision.HeroTurnTakerController;
									if (decision is UsePowerDecision)
									{
										// In a multiplayer room, the same card can appear several
										// times in a power decision, once per power it offers. The
										// confirm label then names which of that card's powers is
										// chosen, as an ordinal counted from the card's first
										// position. Example: choices [A, B, B, C] and answer index
										// 2 for B give first index 1, so 2 - 1 + 1 = 2 and the
										// label reads "vote for 2nd power".
										IEnumerable<Card> choicesRaw = answer.DecisionPresentation.CardChoices;
										UsePowerDecision usePowerDecision = decision as UsePowerDecision;
										if (cardView.Card != null && (from c in choicesRaw
																	  where c == cardView.Card
																	  select c).Count<Card>() > 1)
										{
											int? num = choicesRaw.IndexOf(cardView.Card);
											int? num2;
											if (num == null)
											{
												num2 = null;
											}
											else
											{
												int value = answer.AnswerIndex.Value;
												int? num3 = num;
												num2 = ((num3 != null) ? new int?(value - num3.GetValueOrDefault()) : null);
											}
											int? num4 = num2;
											int? num5;
											if (num4 == null)
											{
												num5 = null;
											}
											else
											{
												num5 = new int?(num4.GetValueOrDefault() + 1);
											}
											int? num6 = num5;
											// Powers that other cards contribute to this card are
											// collected. They are passed on to draw the
											// confirmation card, and they make the ordinal count
											// back from the card's last position instead. Example:
											// B at indices 1 and 2 gives last index 2, so answer 2
											// becomes 2 - 2 + 1 = 1 ("1st") and answer 1 becomes
											// "2nd".
											powersUsing = usePowerDecision.Choices.Where((Power p) => p.CardController.Card == cardView.Card && p.IsContributionFromOtherCard);
											if (powersUsing.Count<Power>() > 0)
											{
												int? num7 = num;
												int? num8;
												if (num7 == null)
												{
													num8 = null;
												}
												else
												{
													num8 = new int?(num7.GetValueOrDefault() + ((from c in choicesRaw
																								 where c == cardView.Card
																								 select c).Count<Card>() - 1));
												}
												num = num8;
												int? num9 = num;
												int? num10;
												if (num9 == null)
												{
													num10 = null;
												}
												else
												{
													num10 = new int?(num9.GetValueOrDefault() - answer.AnswerIndex.Value);
												}
												num4 = num10;
												int? num11;
												if (num4 == null)
												{
													num11 = null;
												}
												else
												{
													num11 = new int?(num4.GetValueOrDefault() + 1);
												}
												num6 = num11;
											}
											this.ConfirmButtonLabel.text = "vote for " + num6.Value.ToOrdinalString() + " power";
										}
										else if (heroTurnTakerController != null && !MultiplayerManager.IsControllingHero(heroTurnTakerController.HeroTurnTaker.Identifier))
										{
											this.ConfirmButtonLabel.text = "vote";
										}
										else
										{
											this.ConfirmButtonLabel.text = "Confirm";
										}
									}
								}
								this.ConfirmButtonBackground.gameObject.SetActive(true);
								this.ConfirmAreaSprite.gameObject.SetActive(false);
								if (cardView.Card == null)
								{
									this.ShowConfirmSkip();
								}
								else
								{
									this.ShowConfirmFullCard(cardView.Card, powersUsing);
								}
								// The confirm area and the confirm button both get confirmation
								// answers carrying the clicked answer's index. Clicking either
								// submits the same choice, and double-click is turned off for
								// them.
								GameObject[] array = new GameObject[]
								{
									this.ConfirmArea,
									this.ConfirmButton.gameObject
								};
								foreach (GameObject gameObject2 in array)
								{
									UIDecisionAnswer uidecisionAnswer = NGUITools.AddMissingComponent<UIDecisionAnswer>(gameObject2);
									uidecisionAnswer.DecisionPresentation = answer.DecisionPresentation;
									uidecisionAnswer.AnswerIndex = answer.AnswerIndex;
									uidecisionAnswer.AllowClick = true;
									uidecisionAnswer.SupportDoubleClick = false;
									uidecisionAnswer.IsConfirmation = true;
									UIButton component = gameObject2.GetComponent<UIButton>();
									if (component != null)
									{
										component.isEnabled = flag2;
									}
								}
								// The preview always restarts at page 0 for a newly selected card.
								this.UpdateCalculationTable(cardView, 0);
								if (UIGameView.Instance.IsTutorialMode)
								{
									base.StartCoroutine(UIGameView.Instance.HandleTutorialDecisionSelectionPopups(this._presentation));
								}
							}
							else
							{
								EffectsHelper.PlayErrorEffect();
								cardView.SetHighlighted(false);
								UIGameView.Instance.RemoveTutorialHintArrow();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Swaps the confirmation card for the skip panel and shows the presentation's skip text.
		/// </summary>
		private void ShowConfirmSkip()
		{
			if (this.cardConfirmView != null)
			{
				UICardViewFactory.DestroyCardView(this.cardConfirmView);
			}
			this.SkipConfirmContainer.gameObject.SetActive(true);
			this.SkipConfirmLabel.text = this._presentation.SkipText;
		}

		/// <summary>
		/// Replaces any previous confirmation card with a full-size view of card, including any
		/// contributed powers. The card is anchored to the top of the confirm area and scaled to
		/// 36% of the screen height, as in PositionFullCardView. Its collider is disabled so the
		/// preview card does not receive clicks. The skip panel is hidden because a card is now the
		/// answer.
		/// </summary>
		private void ShowConfirmFullCard(Card card, IEnumerable<Power> additionalPowers)
		{
			if (this.cardConfirmView != null)
			{
				UICardViewFactory.DestroyCardView(this.cardConfirmView);
			}
			GameObject cardConfirmObject = UICardViewFactory.CreateCard(card, UICardViewFactory.CardType.FullCard, this.ConfirmPanel.gameObject, true, true, false, false, true, null);
			UICardViewFactory.UpdateCardBodyArea(cardConfirmObject.GetComponent<UICardView>(), true, null, additionalPowers);
			this.cardConfirmView = cardConfirmObject.GetComponent<UICardView>();
			UIWidget uiwidget = this.cardConfirmView.resizeWidget;
			uiwidget.topAnchor.target = this.ConfirmArea.transform;
			uiwidget.topAnchor.relative = 1f;
			uiwidget.ResetAndUpdateAnchors();
			float num = (float)uiwidget.height / UIRoot.GetPixelSizeAdjustment(cardConfirmObject);
			float num2 = (float)Screen.height * 0.36f;
			float num3 = num2 / num;
			this.cardConfirmView.transform.localScale = new Vector3(num3, num3, 1f);
			this.cardConfirmView.resizeWidget.GetComponent<Collider>().enabled = false;
			this.SkipConfirmContainer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Coroutines are stopped before the card views are removed, so the coroutines that add
		/// choices cannot put views back into the emptied location. The confirmation card is
		/// destroyed and set to null, which makes GoToDamagePreviewPage stop using it.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			base.StopAllCoroutines();
			this.decisionCardLocation.RemoveAllCardViews();
			this.decisionObjects.Clear();
			if (this.cardConfirmView != null)
			{
				UICardViewFactory.DestroyCardView(this.cardConfirmView);
				this.cardConfirmView = null;
			}
			this.ConfirmButtonBackground.gameObject.SetActive(false);
			this.SkipConfirmContainer.gameObject.SetActive(false);
			this.ConfirmAreaSprite.gameObject.SetActive(true);
			this.DamageModifierList.Clear();
			this.DamageContainer.SetActive(false);
			this.ShowAllTargetsButton.gameObject.SetActive(false);
			if (UIGameView.Instance.IsTutorialMode)
			{
				UIGameView.Instance.RemoveTutorialHintArrow();
			}
			this.scrollView.ResetPosition();
		}

		/// <summary>
		/// Runs only while hidden cards are pending. The button is hidden and hiddenCards is
		/// cleared after the coroutine starts, so a second press cannot add the same cards twice.
		/// The coroutine keeps its own enumerator over the list.
		/// </summary>
		public void ShowAllTargets()
		{
			if (this._presentation.Decision is SelectCardDecision && this.hiddenCards != null)
			{
				base.StartCoroutine(this.AddRemainingChoices());
				this.ShowAllTargetsButton.gameObject.SetActive(false);
				this.hiddenCards = null;
			}
		}

		/// <summary>
		/// Adds one hidden card per frame and repositions the strip after each one. IndexOf gives
		/// each card's position in the full choice list, so its answer index matches the decision's
		/// own choice order.
		/// </summary>
		private IEnumerator AddRemainingChoices()
		{
			foreach (Card unitCard in this.hiddenCards)
			{
				SelectCardDecision selectCard = this._presentation.Decision as SelectCardDecision;
				this.AddCardView(unitCard, this._presentation, selectCard.Choices.IndexOf(unitCard));
				this.decisionCardLocation.RepositionContainer();
				yield return null;
			}
			this.UpdateKeyboardShortcuts();
			yield break;
		}

		private void UpdateKeyboardShortcuts()
		{
		}

		/// <summary>
		/// Refreshes the presentation's texts first, then copies the auto-decide text, skip text
		/// and title into the window.
		/// </summary>
		public override void UpdatePresentationText()
		{
			if (this._presentation != null)
			{
				this._presentation.UpdatePresentationText();
				this.AutoDecideLabel.text = this._presentation.AutoDecideText;
				this.SkipConfirmLabel.text = this._presentation.SkipText;
				base.UpdateTitleLabel(this._presentation);
			}
		}

		/// <summary>
		/// Fraction of the screen height that a full card's height is scaled to. The scaling code
		/// uses the literal 0.36 instead of this constant.
		/// </summary>
		private const float FullCardScale = 0.36f;

		public UIScrollView scrollView;

		public UICardLocation decisionCardLocation;

		public UIButton AutoDecideButton;

		public UILabel AutoDecideLabel;

		public UIDecisionAnswer AutoDecideAnswer;

		public GameObject ConfirmArea;

		public GameObject ConfirmButtonBackground;

		public UIButton ConfirmButton;

		public UILabel ConfirmButtonLabel;

		public UIPanel ConfirmPanel;

		public UISprite ConfirmAreaSprite;

		public GameObject DamageContainer;

		public UISprite DamageTypeSprite;

		public UILabel DamageAmountLabel;

		public UIButton ShowAllTargetsButton;

		public UIDamageModifierList DamageModifierList;

		public Transform SkipButtonSmallCardPrefab;

		public UIWidget SkipConfirmContainer;

		public UILabel SkipConfirmLabel;

		public UIButton DamagePreviewNextButton;

		public UIButton DamagePreviewPreviousButton;

		[NonSerialized]
		public int CurrentDamagePreviewPage;

		[NonSerialized]
		private UICardView cardConfirmView;

		[NonSerialized]
		private IEnumerable<Card> hiddenCards;

		[NonSerialized]
		private List<GameObject> decisionObjects = new List<GameObject>();
	}
}
