/*
 * Turns an engine decision into what the view needs to show it: a prompt, button labels and
 * colors, card or power choices, a presentation style and interaction mode, and the text shown to
 * onlookers and voters in multiplayer. The constructor does all the work in one pass. It branches
 * on the decision's concrete type and then on its SelectionType to pick the texts, and it asks
 * MultiplayerManager whether to use natural drag or tap play or a window, and whether to label
 * actions plainly, as Suggest or as Vote. After construction, tutorial code can narrow the allowed
 * answers through the Restrict methods, and UpdatePresentationText rebuilds the texts from the
 * same decision.
 */
namespace Handelabra.Sentinels.View
{
	using Handelabra.Sentinels.Engine.Controller;
	using Handelabra.Sentinels.Engine.Model;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// View-side description of one pending decision. Most properties have private setters and are
	/// filled only by the constructor. The public-settable ones can be changed afterwards by
	/// callers.
	/// </summary>
	public class UIDecisionPresentation
	{
		/// <summary>
		/// The engine decision being presented. It is read again by the multiplayer properties, by
		/// GetActionString and ShouldShowDecisionWindow, and by UpdatePresentationText when it
		/// rebuilds.
		/// </summary>
		public IDecision Decision { get; private set; }

		/// <summary>
		/// Stored as given and passed unchanged to the rebuilt instance in UpdatePresentationText;
		/// nothing else here reads it.
		/// </summary>
		public IEnumerable<IDecision> DecisionGroup { get; private set; }

		/// <summary>
		/// Publicly settable, and the constructor may reassign it more than once. For example, a
		/// Window style set in a branch can still be turned into Natural by the final check at the
		/// end of the constructor.
		/// </summary>
		public DecisionPresentationStyle PresentationStyle { get; set; }

		/// <summary>
		/// Stays null for every decision type that does not assign it, such as moves, locations,
		/// numbers and yes/no questions. SelectAndConfirm and DragDrop are the only values assigned
		/// here.
		/// </summary>
		public DecisionPresentationInteraction? Interaction { get; private set; }

		/// <summary>
		/// Either the hero's name followed by a comma and a space, or empty when the decision has
		/// no hero controller. The power and ability branches clear it when the hero acting is not
		/// the active turn taker, because their hint text names the hero instead.
		/// </summary>
		public string Address { get; private set; }

		public string Question { get; private set; }

		/// <summary>
		/// Plain concatenation with no separator beyond the one inside Address. For example, hero
		/// "Legacy" and the question "Skip" give "Legacy, Skip", and a decision with no hero gives
		/// just the question.
		/// </summary>
		public string Title
		{
			get
			{
				return this.Address + this.Question;
			}
		}

		/// <summary>
		/// Set only in branches that choose the Natural style. It is built from localized fragments
		/// through _actionHintLocalizer, so it stays null for window and list presentations.
		/// </summary>
		public string ActionHintText { get; private set; }

		/// <summary>
		/// Excluded from serialization and created anew in every constructor call. The "ActionHint"
		/// argument is passed to every Translate call made through it.
		/// </summary>
		[System.NonSerialized]
		private LocalizerHelper _actionHintLocalizer;

		/// <summary>
		/// Set only when a power or ability must be used by a hero who is not the active turn
		/// taker. It holds the shorter hint shown once that hero's detail is open.
		/// </summary>
		public string HeroDetailActionHintText { get; private set; }

		/// <summary>
		/// Label for the primary button of the full-card view. It defaults to a "Select\nCard"
		/// action and is overridden per selection type, always through GetActionString, so
		/// multiplayer may replace it with Suggest or Vote.
		/// </summary>
		public string FullCardPrimaryAction { get; private set; }

		/// <summary>
		/// Mirrors decision.IsOptional at construction time. The discard branch reads it to decide
		/// whether to mention stopping or skipping in the hint.
		/// </summary>
		public bool AllowSkip { get; private set; }

		public string SkipText { get; private set; }

		/// <summary>
		/// Mirrors decision.AllowAutoDecide; the accompanying AutoDecideText is fixed to "Choose
		/// for me".
		/// </summary>
		public bool AllowAutoDecide { get; private set; }

		public string AutoDecideText { get; private set; }

		/// <summary>
		/// Most branches assign a deferred LINQ query over the decision's choices rather than a
		/// list, so the titles are computed each time the sequence is enumerated.
		/// </summary>
		public IEnumerable<string> ButtonTitles { get; private set; }

		/// <summary>
		/// Set only for yes/no decisions, where it holds 1 then 0 alongside the titles Yes then No.
		/// It is null for every other decision type.
		/// </summary>
		public IEnumerable<int> ButtonIndexes { get; private set; }

		/// <summary>
		/// Filled only for damage type choices, which are colored through
		/// GameConstants.DamageTypeColors, and for turn taker choices, which are colored from each
		/// character card's background color.
		/// </summary>
		public IEnumerable<Color> ButtonColors { get; private set; }

		/// <summary>
		/// Cards offered as answers. For a power decision each card is the one owning a power, so
		/// the same card can appear once per power it offers.
		/// </summary>
		public IEnumerable<Card> CardChoices { get; private set; }

		/// <summary>
		/// Set only for UsePowerDecision, in the same order as CardChoices, so a card at a given
		/// position belongs to the power at that position.
		/// </summary>
		public IEnumerable<Power> PowerChoices { get; private set; }

		/// <summary>
		/// Card shown alongside the question. It is set for card moves, location choices, whose
		/// source is CardSource.Card, and yes/no card decisions.
		/// </summary>
		public Card RelatedCard { get; private set; }

		/// <summary>
		/// Subset of CardChoices produced by RestrictChoices. It is null when no card restriction
		/// is active.
		/// </summary>
		public IEnumerable<Card> RestrictedCardChoices { get; private set; }

		/// <summary>
		/// Answer position that tutorial code restricts the player to. It is null when
		/// unrestricted.
		/// </summary>
		public int? RestrictedAnswerIndex { get; private set; }

		public bool RestrictedToSkip { get; private set; }

		/// <summary>
		/// Message for players who are not making the decision. It stays null when the decision has
		/// no hero controller, since every branch sets it only inside a hero check.
		/// </summary>
		public string TextForOtherPlayers { get; private set; }

		/// <summary>
		/// Prompt for players voting on the decision. The constructor resets it to null first, and
		/// a branch leaves it null when it has no vote wording, for example unanimous all-player
		/// questions.
		/// </summary>
		public string TextForVotingPlayers { get; private set; }

		/// <summary>
		/// Set for card selections that may list several copies of the same card, such as deck
		/// searches, putting cards from the deck into hand, and windowed play or put-into-play
		/// choices.
		/// </summary>
		public bool CombineMultipleCardCopies { get; private set; }

		/// <summary>
		/// Hint kind recorded by the Restrict methods. RemoveRestrictions resets it to None.
		/// </summary>
		public TutorialInteractionHint TutorialInteractionHint { get; private set; }

		/// <summary>
		/// Recorded alongside the hint by every Restrict method and cleared by RemoveRestrictions.
		/// Nothing in this class reads it.
		/// </summary>
		public bool EnforceTutorialInteraction { get; private set; }

		/// <summary>
		/// These tutorial and button flags are plain settable state. The constructor never assigns
		/// them, so they keep their type defaults until a caller sets them.
		/// </summary>
		public bool TutorialDisplayOnly { get; set; }

		public string TutorialText { get; set; }

		public bool IsTutorialDisplayOnlyMessageComplete { get; set; }

		public bool CanCloseBeforeCompleted { get; set; }

		public bool DisableButtons { get; set; }

		/// <summary>
		/// Builds the whole presentation at once. It records the decision, derives shared values
		/// such as the hero name and the active turn taker, and then takes exactly one branch of
		/// the type chain to fill the texts, choices and style. The last step swaps a Window style
		/// for Natural when ShouldShowDecisionWindow says no window is needed. A decision of an
		/// unlisted type only logs a warning and keeps the defaults.
		/// </summary>
		public UIDecisionPresentation(IDecision decision, IEnumerable<IDecision> decisionGroup)
		{
			// Decision must be assigned before GetActionString or CanUseNaturalDecision run
			// further down, because both read this.Decision rather than the parameter.
			this.Decision = decision;
			this.DecisionGroup = decisionGroup;
			this._actionHintLocalizer = new LocalizerHelper("ActionHint");
			// The hero controller may be null for decisions that no single hero owns; every use
			// below that needs it checks for null first.
			HeroTurnTakerController heroTurnTakerController = decision.HeroTurnTakerController;
			// Stays null when there is no hero controller. As a result, a later comparison of the
			// active turn taker with the decision's hero controller is true when both are null.
			TurnTakerController activeTurnTakerController = null;
			this.Address = string.Empty;
			if (heroTurnTakerController != null)
			{
				this.Address = heroTurnTakerController.Name + ", ";
				activeTurnTakerController = heroTurnTakerController.GameController.ActiveTurnTakerController;
				// Generic onlooker text; most branches below replace it with wording specific to
				// the action.
				this.TextForOtherPlayers = string.Format("{0} is making a decision...", heroTurnTakerController.Name);
			}
			this.AllowSkip = decision.IsOptional;
			this.SkipText = "Skip";
			this.AllowAutoDecide = decision.AllowAutoDecide;
			this.AutoDecideText = "Choose for me";
			// Computed before the type branches so every decision has a primary action label.
			// Branches that overwrite it again route through GetActionString, so the multiplayer
			// wording is kept.
			this.FullCardPrimaryAction = this.GetActionString("Select\nCard");
			this.TextForVotingPlayers = null;
			// Fallback used inside vote and onlooker strings when no hero owns the decision. For
			// example, a destroy choice without a hero reads "a card for a hero to destroy".
			string heroName = (heroTurnTakerController != null) ? heroTurnTakerController.Name : "a hero";
			if (decision is MoveCardDecision)
			{
				MoveCardDecision moveCardDecision = decision as MoveCardDecision;
				this.PresentationStyle = DecisionPresentationStyle.List;
				// The card title is baked into the question when it is built; a later change to
				// the card's title only shows after UpdatePresentationText.
				this.Question = "Where do you want to move " + moveCardDecision.CardToMove.Title + "?";
				// Each destination becomes a button. Passing ToBottom as a non-null bool means
				// deck destinations always read "Top of Deck" or "Bottom of Deck", never plain
				// "Deck".
				this.ButtonTitles = from d in moveCardDecision.PossibleDestinations
				select UIDecisionPresentation.FriendlyLocationName(d.Location, new bool?(d.ToBottom));
				this.RelatedCard = moveCardDecision.CardToMove;
				if (heroTurnTakerController != null)
				{
					this.TextForOtherPlayers = string.Format("{0} is deciding where to move {1}...", heroName, moveCardDecision.CardToMove.Title);
					this.TextForVotingPlayers = string.Format("Vote for where to move {0}", moveCardDecision.CardToMove.Title);
				}
			}
			else if (decision is SelectLocationDecision)
			{
				SelectLocationDecision selectLocationDecision = decision as SelectLocationDecision;
				this.PresentationStyle = DecisionPresentationStyle.List;
				this.Question = "Select a location";
				// The search selection type only extends the wording; the buttons and style are
				// the same for both kinds of location choice.
				if (decision.SelectionType == SelectionType.SearchLocation)
				{
					this.Question = "Select a location to search";
				}
				this.ButtonTitles = from d in selectLocationDecision.Choices
				select UIDecisionPresentation.FriendlyLocationName(d.Location, d.ToBottom);
				this.RelatedCard = selectLocationDecision.CardSource.Card;
				if (heroTurnTakerController != null)
				{
					this.TextForOtherPlayers = string.Format("{0} is selecting a location...", heroName);
					// Starts lowercase and has no "Vote for" prefix, unlike most vote texts in
					// this class; the search suffix is appended when it applies.
					string textForVotingPlayers = "vote for which location";
					if (decision.SelectionType == SelectionType.SearchLocation)
					{
						textForVotingPlayers += " to search";
					}
					this.TextForVotingPlayers = textForVotingPlayers;
				}
			}
			else if (decision is SelectCardDecision)
			{
				SelectCardDecision selectCardDecision = decision as SelectCardDecision;
				// An empty choice list skips the whole block. Question, style, buttons and texts
				// then keep their defaults, apart from the hero name texts set before the branch.
				if (selectCardDecision.Choices.Count<Card>() > 0)
				{
					this.Question = "Select a Card";
					// Default presentation for card choices: a window where a card is picked and
					// then confirmed. The discard, play and put-into-play cases may switch this to
					// Natural with drag and drop.
					this.Interaction = new DecisionPresentationInteraction?(DecisionPresentationInteraction.SelectAndConfirm);
					this.PresentationStyle = DecisionPresentationStyle.Window;
					this.ButtonTitles = from c in selectCardDecision.Choices
					select c.Title;
					this.CardChoices = selectCardDecision.Choices;
					// Article used in most prompts. Without a SequenceIndex the prompt reads
					// "Destroy a Card". With one, it becomes "the " followed by the index's
					// ordinal string, as in a later pick within a sequence.
					string ordRep = "a";
					if (selectCardDecision.SequenceIndex != null)
					{
						ordRep = "the " + selectCardDecision.SequenceIndex.Value.ToOrdinalString();
					}
					// ordinalText stays empty unless a highest or lowest HP case sets it. The two
					// description strings stay null for cases without onlooker or vote wording,
					// which keeps the texts set earlier.
					string ordinalText = string.Empty;
					string actionDescription = null;
					string voteDescription = null;
					switch (selectCardDecision.SelectionType)
					{
					case SelectionType.AmbiguousDecision:
						// Ambiguous decisions ask which of several competing cards resolves first.
						// The secondary selection type picks the wording, and anything unlisted
						// falls to the generic "take effect first" text.
						if (selectCardDecision.SecondarySelectionType == SelectionType.DestroyCard)
						{
							this.Question = "Which card should be destroyed first?";
							actionDescription = "deciding which card should be destroyed first";
							voteDescription = "which card should be destroyed first";
						}
						else if (selectCardDecision.SecondarySelectionType == SelectionType.RedirectDamage)
						{
							this.Question = "Which should redirect damage first?";
							actionDescription = "deciding which card should redirect damage first";
							voteDescription = "which card should redirect damage first";
						}
						else if (selectCardDecision.SecondarySelectionType == SelectionType.ModifyDamageAmount)
						{
							this.Question = "Which should modify damage amount first?";
							actionDescription = "deciding which card should modify damage amount first";
							voteDescription = "which should modify damage amount first";
						}
						else if (selectCardDecision.SecondarySelectionType == SelectionType.DamageType)
						{
							this.Question = "Which should change damage type first?";
							actionDescription = "deciding which card should change damage type first";
							voteDescription = "which should change damage type first";
						}
						else if (selectCardDecision.SecondarySelectionType == SelectionType.StartOfTurnAction || selectCardDecision.SecondarySelectionType == SelectionType.EndOfTurnAction || selectCardDecision.SecondarySelectionType == SelectionType.OtherTriggeredAction)
						{
							// Builds an icon token: a single character from a fixed code point,
							// chosen by the trigger kind and wrapped in bracketed color markup so
							// it renders inside the question and the vote text.
							string icon = "[FFFFFF]";
							if (selectCardDecision.SecondarySelectionType == SelectionType.StartOfTurnAction)
							{
								icon += char.ConvertFromUtf32(206);
							}
							else if (selectCardDecision.SecondarySelectionType == SelectionType.EndOfTurnAction)
							{
								icon += char.ConvertFromUtf32(180);
							}
							else
							{
								icon += char.ConvertFromUtf32(205);
							}
							icon += "[-]";
							this.Question = "Which " + icon + " effect should go first?";
							actionDescription = "deciding which card should take effect first";
							voteDescription = "which " + icon + " effect should go first";
						}
						else
						{
							this.Question = "Which card should take effect first?";
							actionDescription = "deciding which card should take effect first";
							voteDescription = "which card should take effect first";
						}
						break;
					case SelectionType.SequenceOrder:
					{
						// The same markup-wrapped glyph text is shared by the question and both
						// descriptions, so all three name the same damage.
						string damageDescription = "[FFFFFF]" + char.ConvertFromUtf32(194) + "[-] damage will be dealt to each target";
						actionDescription = "selecting the card whose " + damageDescription;
						voteDescription = "which card's " + damageDescription;
						this.Question = "select the card whose " + damageDescription;
						break;
					}
					case SelectionType.DealDamageSelf:
					{
						actionDescription = "selecting " + ordRep + " target to deal itself damage";
						voteDescription = string.Format("{0} target to deal itself damage", ordRep);
						this.Question = "Select " + ordRep + " target to deal itself damage";
						break;
					}
					case SelectionType.DestroyCard:
					{
						actionDescription = "destroying " + ordRep + " card";
						voteDescription = string.Format("{0} card for {1} to destroy", ordRep, heroName);
						this.Question = "Destroy " + ordRep + " Card";
						// Only cases that change the primary button pass a new label, and each
						// still goes through GetActionString for multiplayer wording.
						this.FullCardPrimaryAction = this.GetActionString("Destroy\nCard");
						break;
					}
					case SelectionType.DiscardCard:
					{
						actionDescription = "discarding " + ordRep + " card";
						voteDescription = string.Format("{0} card for {1} to discard", ordRep, heroName);
						this.Question = "Discard " + ordRep + " Card";
						this.FullCardPrimaryAction = this.GetActionString("Discard\nCard");
						// Natural drag-to-trash discard needs four things. Natural play must be
						// allowed, the decision's hero must be the active turn taker, every choice
						// must be in a hand, and the card causing the discard must belong to that
						// same hero. Otherwise the choice is shown in a window.
						if (this.CanUseNaturalDecision() && heroTurnTakerController == activeTurnTakerController && selectCardDecision.Choices.All((Card c) => c.Location.Name == LocationName.Hand) && selectCardDecision.CardSource != null && selectCardDecision.CardSource.TurnTakerController == heroTurnTakerController)
						{
							this.PresentationStyle = DecisionPresentationStyle.Natural;
							this.Interaction = new DecisionPresentationInteraction?(DecisionPresentationInteraction.DragDrop);
							this.ActionHintText = this._actionHintLocalizer.Translate("Drag a card to the trash to discard it.");
							if (this.AllowSkip)
							{
								// A SequenceIndex means the discard repeats card by card. The hint
								// tells the player to press stop and reports how many cards are
								// already gone, computed as the index minus one. For example, an
								// index of 3 shows "Discarded so far: 2". The skip button is
								// relabeled "stop" for the same reason.
								if (selectCardDecision.SequenceIndex != null)
								{
									this.ActionHintText = this._actionHintLocalizer.Translate("Drag cards to the trash to discard.");
									this.ActionHintText = this.ActionHintText + " " + this._actionHintLocalizer.Translate("Press stop when done.");
									this.ActionHintText = this.ActionHintText + " " + this._actionHintLocalizer.Translate("Discarded so far:");
									string hintText = this.ActionHintText;
									this.ActionHintText = hintText + " " + (selectCardDecision.SequenceIndex.Value - 1);
									this.SkipText = "stop";
								}
								else
								{
									// Optional single discard: the hint also points at the Skip
									// button.
									this.ActionHintText = this._actionHintLocalizer.Translate("Drag a card to the trash to discard it or press Skip above.");
								}
							}
						}
						else
						{
							this.PresentationStyle = DecisionPresentationStyle.Window;
						}
						break;
					}
					case SelectionType.FlipCardFaceDown:
					{
						actionDescription = "selecting " + ordRep + " card to flip face down";
						voteDescription = string.Format("{0} card for {1} to flip face down", ordRep, heroName);
						this.Question = "Select " + ordRep + " card to flip face down";
						break;
					}
					case SelectionType.FlipCardFaceUp:
					{
						actionDescription = "selecting " + ordRep + " card to flip face up";
						voteDescription = string.Format("{0} card for {1} to flip face up", ordRep, heroName);
						this.Question = "Select " + ordRep + " card to flip face up";
						break;
					}
					case SelectionType.GainHP:
					{
						actionDescription = "selecting " + ordRep + " target to gain hp";
						voteDescription = string.Format("{0} target to gain hp", ordRep);
						this.Question = "Select " + ordRep + " target to gain hp";
						break;
					}
					case SelectionType.HighestHP:
						// An ordinal of 1 or no ordinal adds nothing, giving "the highest hp". An
						// ordinal of 2 inserts that number's ordinal string and a space before
						// "highest".
						if (selectCardDecision.SelectionTypeOrdinal != null && selectCardDecision.SelectionTypeOrdinal.Value > 1)
						{
							ordinalText = selectCardDecision.SelectionTypeOrdinal.Value.ToOrdinalString() + " ";
						}
						this.Question = "Which target is considered to have the " + ordinalText + "highest hp?";
						actionDescription = "deciding which target is considered to have the " + ordinalText + "highest hp";
						voteDescription = "which target is considered to have the " + ordinalText + "highest hp";
						break;
					case SelectionType.LowestHP:
						if (selectCardDecision.SelectionTypeOrdinal != null && selectCardDecision.SelectionTypeOrdinal.Value > 1)
						{
							ordinalText = selectCardDecision.SelectionTypeOrdinal.Value.ToOrdinalString() + " ";
						}
						this.Question = "Which target is considered to have the " + ordinalText + "lowest hp?";
						actionDescription = "deciding which target is considered to have the " + ordinalText + " lowest hp";
						voteDescription = "which target is considered to have the " + ordinalText + "lowest hp";
						break;
					case SelectionType.MoveCardOntoTheDeck:
					{
						actionDescription = "selecting " + ordRep + " target to enter play";
						voteDescription = string.Format("{0} target to enter play", ordRep);
						this.Question = "Select " + ordRep + " target to enter play";
						break;
					}
					case SelectionType.MoveCard:
					{
						actionDescription = "selecting " + ordRep + " card to move";
						voteDescription = string.Format("{0} card for {1} to move", ordRep, heroName);
						this.Question = "Select " + ordRep + " card to move";
						break;
					}
					case SelectionType.MoveCardNextToCard:
					{
						actionDescription = "selecting " + ordRep + " card to move next to";
						voteDescription = string.Format("{0} card to move next to", ordRep);
						this.Question = "Select " + ordRep + " card to move next to";
						break;
					}
					case SelectionType.MoveCardToUnderCard:
					{
						actionDescription = "selecting " + ordRep + " card to move under";
						voteDescription = string.Format("{0} card to move under", ordRep);
						this.Question = "Select " + ordRep + " card to move under";
						break;
					}
					case SelectionType.MoveCardOnDeck:
						if (selectCardDecision.SelectionTypeOrdinal != null)
						{
							// SelectionTypeOrdinal counts from zero here, so one is added to get
							// the position shown. An ordinal of 0 gives position 1 and the "very
							// top" wording; an ordinal of 2 gives position 3 and that position's
							// ordinal string.
							int position = selectCardDecision.SelectionTypeOrdinal.Value + 1;
							if (position == 1)
							{
								this.Question = "Select card to put on the very top of the deck";
								actionDescription = "selecting the card to put on the very top of the deck";
								voteDescription = "which card to put on the very top of the deck";
							}
							else
							{
								this.Question = "Select card to put " + position.ToOrdinalString() + " from the top of the deck";
								actionDescription = "selecting the card to put " + position.ToOrdinalString() + " from the top of the deck";
								voteDescription = "which card to put " + position.ToOrdinalString() + " from the top of the deck";
							}
						}
						else
						{
							// Without an ordinal, the ordinary sequence article is used instead of
							// a deck position.
							this.Question = "Select " + ordRep + " card to put on top of the deck";
							actionDescription = "selecting " + ordRep + " card to put on top of the deck";
							voteDescription = ordRep + " card to put on top of the deck";
						}
						break;
					case SelectionType.MoveCardOnBottomOfDeck:
					{
						actionDescription = "selecting " + ordRep + " card to put on the very bottom of the deck";
						voteDescription = ordRep + " card to put on on the very bottom of the deck";
						this.Question = "Select " + ordRep + " card to put on the very bottom of the deck";
						break;
					}
					case SelectionType.MoveCardToHand:
					{
						actionDescription = "selecting " + ordRep + " card to put in hand";
						voteDescription = string.Format("{0} card for {1} to put in hand", ordRep, heroName);
						this.Question = "Select " + ordRep + " card to put in hand";
						// Copies are combined only when every choice still sits in the hero's own
						// deck. Choices from other locations are listed one card at a time.
						if (heroTurnTakerController != null && selectCardDecision.Choices.All((Card c) => c.Location == heroTurnTakerController.TurnTaker.Deck))
						{
							this.CombineMultipleCardCopies = true;
						}
						break;
					}
					case SelectionType.MoveCardToTrash:
					{
						actionDescription = "selecting " + ordRep + " card to put in the trash";
						voteDescription = string.Format("{0} card for {1} to put in the trash", ordRep, heroName);
						this.Question = "Select " + ordRep + " card to put in the trash";
						break;
					}
					case SelectionType.PutIntoPlay:
					{
						actionDescription = "selecting " + ordRep + " card to put into play";
						voteDescription = string.Format("{0} card for {1} to put into play", ordRep, heroName);
						this.Question = "Put " + ordRep + " Card Into Play";
						this.FullCardPrimaryAction = this.GetActionString("Put Into\nPlay");
						// Natural drag play requires every choice to be in the deciding hero's
						// hand and that hero to be the active turn taker. The turn check sits
						// inside the All lambda, but since the choice list is non-empty here it
						// acts the same as a separate check.
						if (this.CanUseNaturalDecision() && heroTurnTakerController != null && selectCardDecision.Choices.All((Card c) => c.Location == heroTurnTakerController.HeroTurnTaker.Hand && activeTurnTakerController == heroTurnTakerController))
						{
							this.ActionHintText = this._actionHintLocalizer.Translate("Drag a card up to put it into play.");
							this.PresentationStyle = DecisionPresentationStyle.Natural;
							this.Interaction = new DecisionPresentationInteraction?(DecisionPresentationInteraction.DragDrop);
						}
						else
						{
							// Falling back to a window also merges duplicate copies, unlike the
							// natural hand view.
							this.PresentationStyle = DecisionPresentationStyle.Window;
							this.CombineMultipleCardCopies = true;
						}
						break;
					}
					case SelectionType.PlayCard:
					{
						actionDescription = "choosing " + ordRep + " card to play";
						voteDescription = string.Format("{0} card for {1} to play", ordRep, heroName);
						this.Question = "Play " + ordRep + " Card";
						this.FullCardPrimaryAction = this.GetActionString("Play\nCard");
						if (this.CanUseNaturalDecision() && heroTurnTakerController != null && selectCardDecision.Choices.All((Card c) => c.Location == heroTurnTakerController.HeroTurnTaker.Hand && activeTurnTakerController == heroTurnTakerController))
						{
							this.ActionHintText = this._actionHintLocalizer.Translate("Drag a card up to play it.");
							this.PresentationStyle = DecisionPresentationStyle.Natural;
							this.Interaction = new DecisionPresentationInteraction?(DecisionPresentationInteraction.DragDrop);
						}
						else
						{
							this.PresentationStyle = DecisionPresentationStyle.Window;
							this.CombineMultipleCardCopies = true;
						}
						break;
					}
					case SelectionType.RedirectDamage:
					{
						actionDescription = "selecting " + ordRep + " target to redirect damage to";
						voteDescription = string.Format("{0} target to redirect damage to", ordRep);
						this.Question = "Select " + ordRep + " target to redirect damage to";
						this.FullCardPrimaryAction = this.GetActionString("Select\nTarget");
						break;
					}
					case SelectionType.ReturnToHand:
					{
						actionDescription = "selecting " + ordRep + " card to return to hand";
						voteDescription = string.Format("{0} card for {1} to return to hand", ordRep, heroName);
						this.Question = "Select " + ordRep + " card to return to hand";
						this.FullCardPrimaryAction = this.GetActionString("Return\nCard");
						break;
					}
					case SelectionType.SearchDeck:
					{
						actionDescription = "selecting " + ordRep + " card from the deck";
						voteDescription = string.Format("{0} card from deck", ordRep);
						this.Question = "Select " + ordRep + " card from the deck";
						// Deck searches always merge identical copies, whatever locations the
						// choices come from.
						this.CombineMultipleCardCopies = true;
						break;
					}
					case SelectionType.SearchTrash:
					{
						actionDescription = "selecting " + ordRep + " card from the trash";
						voteDescription = string.Format("{0} card from the trash", ordRep);
						this.Question = "Select " + ordRep + " card from the trash";
						break;
					}
					case SelectionType.SelectTarget:
					{
						actionDescription = "selecting " + ordRep + " target to be dealt damage";
						voteDescription = string.Format("{0} target to be dealt damage", ordRep);
						this.Question = "Select " + ordRep + " target to be dealt damage";
						this.FullCardPrimaryAction = this.GetActionString("Select\nTarget");
						// Relabels the optional skip for repeated damage targeting; it only
						// appears when the decision allows skipping.
						this.SkipText = "Stop Dealing Damage";
						break;
					}
					case SelectionType.SelectTargetNoDamage:
					{
						actionDescription = "selecting " + ordRep + " target";
						voteDescription = string.Format("{0} target", ordRep);
						this.Question = "Select " + ordRep + " target";
						this.FullCardPrimaryAction = this.GetActionString("Select\nTarget");
						break;
					}
					default:
						// Unknown selection types keep the generic "Select a Card" question and
						// the window style, and they leave the onlooker and vote texts as set
						// before the switch.
						Debug.LogWarning("Unhandled selection type: " + decision.SelectionType);
						break;
					}
					// Onlooker text needs both a description and a hero, following the pattern
					// "Hero is destroying a card...". Vote text needs only the description, so a
					// heroless decision still gets a vote prompt.
					if (actionDescription != null && heroTurnTakerController != null)
					{
						this.TextForOtherPlayers = string.Format("{0} is {1}...", heroName, actionDescription);
					}
					if (voteDescription != null)
					{
						this.TextForVotingPlayers = string.Format("Vote for {0}", voteDescription);
					}
				}
			}
			else if (decision is SelectCardsDecision)
			{
				// Multi-card choices set only a question: Destroy Cards, Discard Cards, or the
				// generic text plus a warning. Style, buttons and player texts keep their
				// defaults.
				this.Question = "Select Cards";
				SelectionType selectionType = decision.SelectionType;
				if (selectionType != SelectionType.DestroyCard)
				{
					if (selectionType != SelectionType.DiscardCard)
					{
						Debug.LogWarning("Unhandled selection type: " + decision.SelectionType);
					}
					else
					{
						this.Question = "Discard Cards";
					}
				}
				else
				{
					this.Question = "Destroy Cards";
				}
			}
			else if (decision is SelectDamageTypeDecision)
			{
				SelectDamageTypeDecision selectDamageTypeDecision = decision as SelectDamageTypeDecision;
				// Damage type choices use their own dialog. The final damage type case differs
				// only in its wording, used when several cards each want to change the type.
				this.PresentationStyle = DecisionPresentationStyle.DamageTypeDialog;
				if (decision.SelectionType == SelectionType.FinalDamageType)
				{
					this.Question = "Multiple cards change the damage type. Choose the final damage type.";
				}
				else
				{
					this.Question = "Choose a damage type.";
				}
				// Titles and colors come from two separate queries over the same Choices sequence,
				// so button i's label and color refer to the same damage type.
				this.ButtonTitles = from t in selectDamageTypeDecision.Choices
				select t.ToString();
				this.ButtonColors = from t in selectDamageTypeDecision.Choices
				select GameConstants.DamageTypeColors[t];
				if (heroTurnTakerController != null)
				{
					this.TextForOtherPlayers = string.Format("{0} is selecting a damage type...", heroName);
					if (decision.SelectionType == SelectionType.FinalDamageType)
					{
						this.TextForVotingPlayers = "Multiple cards change the damage type. Vote for the final damage type.";
					}
					else
					{
						this.TextForVotingPlayers = "Vote for a damage type.";
					}
				}
			}
			else if (decision is SelectFunctionDecision)
			{
				SelectFunctionDecision selectFunctionDecision = decision as SelectFunctionDecision;
				this.PresentationStyle = DecisionPresentationStyle.List;
				this.Question = "What would you like to do?";
				this.ButtonTitles = from f in selectFunctionDecision.Choices
				select f.DisplayText;
				if (heroTurnTakerController != null)
				{
					this.TextForOtherPlayers = string.Format("{0} is deciding what to do...", heroName);
					this.TextForVotingPlayers = string.Format("Vote for what {0} should do", heroName);
				}
			}
			else if (decision is SelectNumberDecision)
			{
				SelectNumberDecision selectNumberDecision = decision as SelectNumberDecision;
				this.PresentationStyle = DecisionPresentationStyle.List;
				string actionDescription;
				// The deal damage wording is the only special case; any other number selection
				// reads "Pick a number". Every choice is shown as its number's string.
				if (selectNumberDecision.SelectionType == SelectionType.DealDamage)
				{
					this.Question = "How much damage would you like to deal?";
					actionDescription = "deciding how much damage to deal";
					this.TextForVotingPlayers = string.Format("Vote for how much damage {0} should deal", heroName);
				}
				else
				{
					this.Question = "Pick a number";
					actionDescription = "picking a number";
					this.TextForVotingPlayers = string.Format("Vote for which number {0} should pick", heroName);
				}
				this.ButtonTitles = from n in selectNumberDecision.Choices
				select n.ToString();
				if (heroTurnTakerController != null)
				{
					this.TextForOtherPlayers = string.Format("{0} is {1}...", heroName, actionDescription);
				}
			}
			else if (decision is SelectTurnTakerDecision)
			{
				SelectTurnTakerDecision selectTurnTakerDecision = decision as SelectTurnTakerDecision;
				this.PresentationStyle = DecisionPresentationStyle.List;
				// Three text fragments are built ahead of the switch. ordRep is "a" or "the" plus
				// an ordinal; numCards is "a card" or, for example, "3 cards" when NumberOfCards
				// is 3; ordNumCards is empty unless NumberOfCards exceeds 1, in which case its
				// ordinal string and a space are inserted before "most".
				string ordRep = "a";
				if (selectTurnTakerDecision.SequenceIndex != null)
				{
					ordRep = "the " + selectTurnTakerDecision.SequenceIndex.Value.ToOrdinalString();
				}
				string numCards = "a card";
				if (selectTurnTakerDecision.NumberOfCards != null && selectTurnTakerDecision.NumberOfCards > 1)
				{
					numCards = selectTurnTakerDecision.NumberOfCards + " cards";
				}
				string ordNumCards = string.Empty;
				if (selectTurnTakerDecision.NumberOfCards != null && selectTurnTakerDecision.NumberOfCards.Value > 1)
				{
					ordNumCards = selectTurnTakerDecision.NumberOfCards.Value.ToOrdinalString() + " ";
				}
				string actionDescription = null;
				string voteDescription = null;
				switch (selectTurnTakerDecision.SelectionType)
				{
				case SelectionType.DrawCard:
					this.Question = "Select " + ordRep + " player to draw " + numCards;
					actionDescription = "selecting " + ordRep + " player to draw " + numCards;
					voteDescription = ordRep + " player to draw " + numCards;
					break;
				case SelectionType.PutIntoPlay:
					this.Question = "Select " + ordRep + " player to put " + numCards + " into play";
					actionDescription = "selecting " + ordRep + " player to put " + numCards + " into play";
					voteDescription = ordRep + " player to put " + numCards + " into play";
					break;
				case SelectionType.PlayCard:
					this.Question = "Select " + ordRep + " player to play " + numCards;
					actionDescription = "selecting " + ordRep + " player to play " + numCards;
					voteDescription = ordRep + " player to player " + numCards;
					break;
				case SelectionType.UsePower:
					this.Question = "Select " + ordRep + " player to use a power";
					actionDescription = "selecting " + ordRep + " player to use a power";
					voteDescription = ordRep + " player to use a power";
					break;
				case SelectionType.DiscardCard:
					this.Question = "Select " + ordRep + " player to discard " + numCards;
					actionDescription = "selecting " + ordRep + " player to discard " + numCards;
					voteDescription = ordRep + " player to discard " + numCards;
					break;
				case SelectionType.MostCardsInPlay:
					this.Question = "Which player is considered to have the " + ordNumCards + "most cards in play?";
					actionDescription = "choosing which player is considered to have the " + ordNumCards + "most cards in play";
					voteDescription = "which player is considered to have the " + ordNumCards + "most cards in play";
					break;
				case SelectionType.MostOngoingCardsInPlay:
					this.Question = "Which player is considered to have the " + ordNumCards + "most ongoing cards in play?";
					actionDescription = "choosing which player is considered to have the " + ordNumCards + "most ongoing cards in play";
					voteDescription = "which player is considered to have the " + ordNumCards + "most ongoing cards in play";
					break;
				case SelectionType.DiscardHand:
					this.Question = "Select " + ordRep + " player to discard their hand";
					actionDescription = "selecting " + ordRep + " player to discard their hand";
					voteDescription = ordRep + " player to discard their hand";
					break;
				case SelectionType.RevealCardsFromDeck:
					this.Question = "Select " + ordRep + " deck to reveal cards from";
					actionDescription = "selecting " + ordRep + " deck to reveal cards from";
					voteDescription = ordRep + " deck to reveal cards from";
					break;
				case SelectionType.DealDamageAfterUsePower:
					this.Question = "Select " + ordRep + " player to deal damage after using a power";
					actionDescription = "selecting " + ordRep + " player to deal damage after using a power";
					voteDescription = ordRep + " player to deal damage after using a power";
					break;
				case SelectionType.MoveCardToPlayArea:
					// This case ignores the sequence and card count fragments because the question
					// names "this card" directly.
					this.Question = "Move this card to whose play area?";
					actionDescription = "selecting whose play area to move this card to";
					voteDescription = "whose play area to move this card to";
					break;
				case SelectionType.DealDamageSelf:
					this.Question = "Select " + ordRep + " hero to deal themself damage";
					actionDescription = "selecting " + ordRep + " hero to deal themself damage";
					voteDescription = ordRep + " hero to deal themself damage";
					break;
				case SelectionType.CannotPlayCards:
					this.Question = "Select which deck cannot play cards";
					actionDescription = "selecting which deck cannot play cards";
					voteDescription = "which deck cannot play cards";
					break;
				case SelectionType.DestroyCard:
					this.Question = "Select " + ordRep + " hero to destroy a card";
					actionDescription = "selecting " + ordRep + " hero to destroy a card";
					voteDescription = ordRep + " hero to destroy a card";
					break;
				default:
					// Any selection type not listed falls back to a plain player choice instead of
					// logging a warning, so this branch always produces descriptions.
					this.Question = "Select " + ordRep + " player";
					actionDescription = "selecting " + ordRep + " player";
					voteDescription = ordRep + " player";
					break;
				}
				this.ButtonTitles = from t in selectTurnTakerDecision.Choices
				select t.Name;
				// A choice's color comes from its character card's background color, given as a
				// hex string. When there is no character card or no color, the list's default
				// button color is used instead.
				this.ButtonColors = from t in selectTurnTakerDecision.Choices
				select (t.CharacterCard != null && t.CharacterCard.Definition.BackgroundColor != null) ? HexColor.HexToRGB(t.CharacterCard.Definition.BackgroundColor) : GameConstants.DecisionListDefaultButtonColor;
				if (heroTurnTakerController != null && actionDescription != null)
				{
					this.TextForOtherPlayers = string.Format("{0} is {1}...", heroName, actionDescription);
				}
				if (voteDescription != null)
				{
					this.TextForVotingPlayers = string.Format("Vote for {0}", voteDescription);
				}
			}
			else if (decision is UseIncapacitatedAbilityDecision)
			{
				UseIncapacitatedAbilityDecision useIncapacitatedAbilityDecision = decision as UseIncapacitatedAbilityDecision;
				this.PresentationStyle = DecisionPresentationStyle.List;
				this.Question = "Choose an Ability";
				this.ButtonTitles = from a in useIncapacitatedAbilityDecision.Choices
				select a.Description;
				if (heroTurnTakerController != null)
				{
					this.TextForOtherPlayers = string.Format("{0} is choosing an incapacitated ability...", heroName);
					this.TextForVotingPlayers = string.Format("Vote for which incapacitated ability {0} should use", heroName);
				}
			}
			else if (decision is UsePowerDecision)
			{
				UsePowerDecision usePowerDecision = decision as UsePowerDecision;
				// Each power contributes its owning card, so a card with two powers appears twice
				// in CardChoices and in the button titles, matching PowerChoices position by
				// position.
				this.CardChoices = from p in usePowerDecision.Choices
				select p.CardController.Card;
				this.PowerChoices = usePowerDecision.Choices;
				this.FullCardPrimaryAction = this.GetActionString("Use\nPower");
				this.Interaction = new DecisionPresentationInteraction?(DecisionPresentationInteraction.SelectAndConfirm);
				this.ButtonTitles = from p in usePowerDecision.Choices
				select p.CardController.Card.Title;
				this.Question = "Select which power to use";
				if (heroTurnTakerController != null)
				{
					this.TextForOtherPlayers = string.Format("{0} is choosing a power to use...", heroName);
					this.TextForVotingPlayers = string.Format("Vote which power {0} should use", heroName);
				}
				// In natural mode the player taps cards on the table. When the decision belongs to
				// a hero other than the active one, the address is cleared and the hint first says
				// to open that hero. Because both controllers are null when there is no hero, the
				// else branch always has a hero name to use.
				if (this.CanUseNaturalDecision())
				{
					this.PresentationStyle = DecisionPresentationStyle.Natural;
					if (activeTurnTakerController == decision.HeroTurnTakerController)
					{
						this.ActionHintText = this._actionHintLocalizer.Translate("Tap a card to use its power.");
					}
					else
					{
						this.Address = string.Empty;
						this.ActionHintText = this._actionHintLocalizer.Translate("Tap on {Hero}, then tap a card to use its power.", "Hero", decision.HeroTurnTakerController.Name);
						this.HeroDetailActionHintText = this._actionHintLocalizer.Translate("Tap a card to use its power.");
					}
				}
				else
				{
					// Without natural play the powers are listed in a window, and the hint texts
					// stay null.
					this.PresentationStyle = DecisionPresentationStyle.Window;
				}
			}
			else if (decision is ActivateAbilityDecision)
			{
				ActivateAbilityDecision activateAbilityDecision = decision as ActivateAbilityDecision;
				this.Interaction = new DecisionPresentationInteraction?(DecisionPresentationInteraction.SelectAndConfirm);
				this.CardChoices = from p in activateAbilityDecision.Choices
				select p.CardController.Card;
				// The ability key itself is the button label, unless multiplayer turns it into
				// Suggest or Vote.
				this.FullCardPrimaryAction = this.GetActionString(activateAbilityDecision.AbilityKey);
				if (heroTurnTakerController != null)
				{
					this.TextForOtherPlayers = string.Format("{0} is choosing a card to activate...", heroName);
					this.TextForVotingPlayers = string.Format("Vote which card {0} should activate", heroName);
				}
				if (this.CanUseNaturalDecision())
				{
					this.PresentationStyle = DecisionPresentationStyle.Natural;
					if (activeTurnTakerController == decision.HeroTurnTakerController)
					{
						// Every Translate call in this branch fills the {Ability} placeholder with
						// the same AbilityKey, and the off-turn hint also fills {Hero}.
						this.ActionHintText = this._actionHintLocalizer.Translate("Tap an applicable card to activate its {Ability} text.", new Dictionary<string, string>
						{
							{
								"Ability",
								activateAbilityDecision.AbilityKey
							}
						});
					}
					else if (activeTurnTakerController != decision.HeroTurnTakerController)
					{
						this.Address = string.Empty;
						this.ActionHintText = this._actionHintLocalizer.Translate("Tap on {Hero}, then tap an applicable card to activate its {Ability} text.", new Dictionary<string, string>
						{
							{
								"Hero",
								decision.HeroTurnTakerController.Name
							},
							{
								"Ability",
								activateAbilityDecision.AbilityKey
							}
						});
						this.HeroDetailActionHintText = this._actionHintLocalizer.Translate("Tap an applicable card to activate its {Ability} text.", new Dictionary<string, string>
						{
							{
								"Ability",
								activateAbilityDecision.AbilityKey
							}
						});
					}
				}
				else
				{
					this.PresentationStyle = DecisionPresentationStyle.Window;
					// Only the window path sets a question for ability decisions. In natural mode
					// Question stays null, and Title then shows just the address.
					this.Question = this._actionHintLocalizer.Translate("Select which card's {Ability} to use", new Dictionary<string, string>
					{
						{
							"Ability",
							activateAbilityDecision.AbilityKey
						}
					});
				}
			}
			else if (decision is YesNoDecision)
			{
				YesNoDecision yesNoDecision = decision as YesNoDecision;
				// A heroless yes/no, such as a group question, is shown as a list; a hero's own
				// question uses the yes/no dialog.
				if (heroTurnTakerController == null)
				{
					this.PresentationStyle = DecisionPresentationStyle.List;
				}
				else
				{
					this.PresentationStyle = DecisionPresentationStyle.YesNoDialog;
				}
				this.Question = "Yes or No?";
				// A card-based yes/no always shows its card next to the question, whatever the
				// selection type.
				if (yesNoDecision is YesNoCardDecision)
				{
					YesNoCardDecision yesNoCardDecision = yesNoDecision as YesNoCardDecision;
					this.RelatedCard = yesNoCardDecision.Card;
				}
				switch (yesNoDecision.SelectionType)
				{
				case SelectionType.DealDamage:
					// With a damage action attached, the question spells out source, target,
					// amount and damage type. string.Concat turns the amount and type into their
					// ToString text, as in "Do you want Source to deal Target 2 Type damage?".
					if (yesNoDecision.GameAction != null && yesNoDecision.GameAction is DealDamageAction)
					{
						DealDamageAction dealDamageAction = yesNoDecision.GameAction as DealDamageAction;
						this.Question = string.Concat(new object[]
						{
							"Do you want ",
							dealDamageAction.DamageSource.Title,
							" to deal ",
							dealDamageAction.Target.Title,
							" ",
							dealDamageAction.Amount,
							" ",
							dealDamageAction.DamageType,
							" damage?"
						});
						this.TextForVotingPlayers = string.Concat(new object[]
						{
							"Should ",
							dealDamageAction.DamageSource.Title,
							" deal ",
							dealDamageAction.Target.Title,
							" ",
							dealDamageAction.Amount,
							" ",
							dealDamageAction.DamageType,
							" damage?"
						});
					}
					else
					{
						this.Question = "Do you want to deal damage?";
						this.TextForVotingPlayers = string.Format("Should {0} deal damage?", heroName);
					}
					break;
				case SelectionType.DestroyCard:
					// The card form wins over the amount form. An amount above 1 gives the plural
					// wording, and a null or single amount gives "a card".
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = yesNoDecision as YesNoCardDecision;
						this.Question = "Do you want to destroy " + cardDecision.Card.Title + "?";
						this.TextForVotingPlayers = string.Format("Should {0} destroy {1}?", heroName, cardDecision.Card.Title);
					}
					else if ((yesNoDecision is YesNoAmountDecision) && (yesNoDecision as YesNoAmountDecision).Amount != null && (yesNoDecision as YesNoAmountDecision).Amount.Value > 1)
					{
						YesNoAmountDecision amountDecision = yesNoDecision as YesNoAmountDecision;
						this.Question = "Do you want to destroy " + amountDecision.Amount.Value + " cards?";
						this.TextForVotingPlayers = string.Format("Should {0} destroy {1} cards?", heroName, amountDecision.Amount.Value);
					}
					else
					{
						this.Question = "Do you want to destroy a card?";
						this.TextForVotingPlayers = string.Format("Should {0} destroy a card?", heroName);
					}
					break;
				case SelectionType.DiscardCard:
					if (yesNoDecision is YesNoAmountDecision)
					{
						YesNoAmountDecision amountDecision = yesNoDecision as YesNoAmountDecision;
						// A heroless unanimous decision asks all players at once and sets no vote
						// text, so TextForVotingPlayers stays null.
						if (amountDecision.HeroTurnTakerController == null && yesNoDecision.RequireUnanimous)
						{
							if (amountDecision.Amount.Value == 1)
							{
								this.Question = "Do ALL players agree to discard a card?";
							}
							else
							{
								this.Question = "Do ALL players agree to discard " + amountDecision.Amount + " cards?";
							}
						}
						else
						{
							// A lifted nullable comparison: a null amount is not equal to 1, so it
							// takes the plural branch.
							if (amountDecision.Amount == 1)
							{
								this.Question = "Do you want to discard a card?";
								this.TextForVotingPlayers = string.Format("Should {0} discard a card?", heroName);
							}
							else
							{
								this.Question = "Do you want to discard " + amountDecision.Amount + " cards?";
								this.TextForVotingPlayers = string.Format("Should {0} discard cards?", heroName);
							}
						}
					}
					else if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = yesNoDecision as YesNoCardDecision;
						this.Question = "Do you want to discard " + cardDecision.Card.Title + "?";
						this.TextForVotingPlayers = string.Format("Should {0} discard {1}?", heroName, cardDecision.Card.Title);
					}
					break;
				case SelectionType.DiscardFromDeck:
					if (yesNoDecision is YesNoAmountDecision)
					{
						YesNoAmountDecision amountDecision = (YesNoAmountDecision)yesNoDecision;
						// Same unanimous rule as the discard case: the all-players question has no
						// separate vote text.
						if (amountDecision.HeroTurnTakerController == null && amountDecision.RequireUnanimous)
						{
							this.Question = "Do ALL players agree to discard " + amountDecision.Amount.Value + " cards from their deck?";
						}
						else
						{
							this.Question = "Do you want to discard " + amountDecision.Amount.Value + " cards from your deck?";
							this.TextForVotingPlayers = string.Format("Should {0} discard {1} cards from their deck?", heroName, amountDecision.Amount.Value);
						}
					}
					else if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = yesNoDecision as YesNoCardDecision;
						this.Question = "Do you want to discard " + cardDecision.Card.Title + "?";
						this.TextForVotingPlayers = string.Format("Should {0} discard {1}?", heroName, cardDecision.Card.Title);
					}
					break;
				case SelectionType.DiscardCardsToNoEffect:
					if (yesNoDecision is YesNoAmountDecision)
					{
						YesNoAmountDecision amountDecision = yesNoDecision as YesNoAmountDecision;
						// A null amount drops the count from both texts instead of printing a
						// number.
						if (amountDecision.Amount != null)
						{
							this.Question = "You do not have enough cards to discard " + amountDecision.Amount.Value + " cards. Discard anyway to no effect?";
							this.TextForVotingPlayers = string.Format("{0} does not have enough cards to discard {1} cards. Should they discard anyway to no effect?", heroName, amountDecision.Amount.Value);
						}
						else
						{
							this.Question = "You do not have enough cards to discard. Discard anyway to no effect?";
							this.TextForVotingPlayers = string.Format("{0} does not have enough cards to discard. Should they discard anyway to no effect?", heroName);
						}
					}
					break;
				case SelectionType.DrawCard:
					if (yesNoDecision is YesNoAmountDecision)
					{
						YesNoAmountDecision amountDecision = (YesNoAmountDecision)yesNoDecision;
						// Before asking, the game controller is queried through the view's
						// singleton to learn whether the draw would reshuffle the trash into the
						// deck, and the warning is added to both texts if so. Amounts above 1 are
						// checked for that many cards, and every other case is checked for a
						// single draw.
						if (amountDecision.Amount != null && amountDecision.Amount.Value > 1)
						{
							if (UIGameView.Instance.GameController.WillDrawCauseReshuffle(yesNoDecision.HeroTurnTakerController.HeroTurnTaker, amountDecision.Amount.Value))
							{
								this.Question = "Do you want to draw " + amountDecision.Amount.Value + " cards? (This will cause the trash to be reshuffled into the deck)";
								this.TextForVotingPlayers = string.Format("Should {0} draw {1} cards, causing their trash to be reshuffled into their deck?", heroName, amountDecision.Amount);
							}
							else
							{
								this.Question = "Do you want to draw " + amountDecision.Amount.Value + " cards?";
								this.TextForVotingPlayers = string.Format("Should {0} draw {1} cards?", heroName, amountDecision.Amount.Value);
							}
						}
						else if (UIGameView.Instance.GameController.WillDrawCauseReshuffle(yesNoDecision.HeroTurnTakerController.HeroTurnTaker, 1))
						{
							this.Question = "Do you want to draw a card? (This will cause the trash to be reshuffled into the deck)";
							this.TextForVotingPlayers = string.Format("Should {0} draw a card, causing their trash to be reshuffled into their deck?", heroName);
						}
						else
						{
							this.Question = "Do you want to draw a card?";
							this.TextForVotingPlayers = string.Format("Should {0} draw a card?", heroName);
						}
					}
					else if (UIGameView.Instance.GameController.WillDrawCauseReshuffle(yesNoDecision.HeroTurnTakerController.HeroTurnTaker, 1))
					{
						this.Question = "Do you want to draw a card? (This will cause the trash to be reshuffled into the deck)";
						this.TextForVotingPlayers = string.Format("Should {0} draw a card, causing their trash to be reshuffled into their deck?", heroName);
					}
					else
					{
						this.Question = "Do you want to draw a card?";
						this.TextForVotingPlayers = string.Format("Should {0} draw a card?", heroName);
					}
					break;
				case SelectionType.HighestHP:
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = (YesNoCardDecision)yesNoDecision;
						this.Question = "Is " + cardDecision.Card.Title + " considered to have the highest hp?";
						this.TextForVotingPlayers = string.Format("Should {0} be considered to have the highest hp?", cardDecision.Card.Title);
					}
					break;
				case SelectionType.LowestHP:
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = (YesNoCardDecision)yesNoDecision;
						this.Question = "Is " + cardDecision.Card.Title + " considered to have the lowest hp?";
						this.TextForVotingPlayers = string.Format("Should {0} be considered to have the lowest hp?", cardDecision.Card.Title);
					}
					break;
				case SelectionType.MoveCard:
					if (yesNoDecision is YesNoAmountDecision)
					{
						YesNoAmountDecision amountDecision = yesNoDecision as YesNoAmountDecision;
						// UpTo adds "up to " in front of the count, so UpTo with an amount of 3
						// reads "Do you want to move up to 3 cards?".
						string upToText = amountDecision.UpTo ? "up to " : string.Empty;
						this.Question = "Do you want to move " + upToText + amountDecision.Amount + " cards?";
						this.TextForVotingPlayers = string.Format("Should {0} move {1}{2} cards?", heroName, upToText, amountDecision.Amount);
					}
					else
					{
						this.Question = "Do you want to move a card?";
						this.TextForVotingPlayers = string.Format("Should {0} move a card?", heroName);
					}
					break;
				case SelectionType.MoveCardToUnderCard:
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = (YesNoCardDecision)yesNoDecision;
						this.Question = "Do you want to put " + cardDecision.Card.Title + " beneath " + cardDecision.CardSource.Card.Title + "?";
						this.TextForVotingPlayers = string.Format("Should {0} put {1} beneath {2}?", heroName, cardDecision.Card.Title, cardDecision.CardSource.Card.Title);
					}
					break;
				case SelectionType.PutIntoPlay:
					this.Question = "Do you want to put a card into play?";
					this.TextForVotingPlayers = string.Format("Should {0} put a card into play?", heroName);
					break;
				case SelectionType.PutUnderCardIntoPlay:
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = (YesNoCardDecision)yesNoDecision;
						this.Question = "Do you want to put a card under " + cardDecision.Card.Title + " into play?";
						this.TextForVotingPlayers = string.Format("Should {0} put a card under {1} into play?", heroName, cardDecision.Card.Title);
					}
					else
					{
						this.Question = "Do you want to put a card into play?";
						this.TextForVotingPlayers = string.Format("Should {0} put a card into play?", heroName);
					}
					break;
				case SelectionType.PlayCard:
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = yesNoDecision as YesNoCardDecision;
						this.Question = "Do you want to play " + cardDecision.Card.Title + "?";
						this.TextForVotingPlayers = string.Format("Should {0} play {1}?", heroName, cardDecision.Card.Title);
					}
					else
					{
						this.Question = "Do you want to play a card?";
						this.TextForVotingPlayers = string.Format("Should {0} play a card?", heroName);
					}
					break;
				case SelectionType.PlayTopCard:
					this.Question = "Do you want to play the top card?";
					this.TextForVotingPlayers = string.Format("Should {0} play the top card?", heroName);
					break;
				case SelectionType.PlayTopCardOfVillainDeck:
					this.Question = "Do you want to play the top card of the villain deck?";
					this.TextForVotingPlayers = string.Format("Should {0} play the top card of the villain deck?", heroName);
					break;
				case SelectionType.PlayTopCardOfEnvironmentDeck:
					this.Question = "Do you want to play the top card of the environment deck?";
					this.TextForVotingPlayers = string.Format("Should {0} play the top card of the environment deck?", heroName);
					break;
				case SelectionType.PlayTopCardOfVillainDeckAndEnvironmentDeck:
					this.Question = "Do you want to play the top card of the villain and environment decks?";
					this.TextForVotingPlayers = string.Format("Should {0} play the top card of the villain and environment decks?", heroName);
					break;
				case SelectionType.RedirectDamage:
					// The detailed redirect wording needs both the target card and the damage
					// action. It uses the original amount and damage type, not the current ones,
					// as they stood before any change.
					if (yesNoDecision is YesNoCardDecision && yesNoDecision.GameAction != null && yesNoDecision.GameAction is DealDamageAction)
					{
						Card card = (yesNoDecision as YesNoCardDecision).Card;
						DealDamageAction dealDamageAction = yesNoDecision.GameAction as DealDamageAction;
						this.Question = string.Concat(new object[]
						{
							"Do you want to redirect ",
							dealDamageAction.OriginalAmount,
							" ",
							dealDamageAction.OriginalDamageType,
							" damage aimed at ",
							dealDamageAction.Target.Title,
							" to ",
							card.Title,
							"?"
						});
						this.TextForVotingPlayers = string.Format("Should {0} redirect {1} {2} damage aimed at {3} to {4}?", new object[]
						{
							heroName,
							dealDamageAction.OriginalAmount,
							dealDamageAction.OriginalDamageType,
							dealDamageAction.Target.Title,
							card.Title
						});
					}
					else
					{
						this.Question = "Do you want to redirect the damage?";
						this.TextForVotingPlayers = string.Format("Should {0} redirect the damage?", heroName);
					}
					break;
				case SelectionType.RemoveCardFromGame:
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = (YesNoCardDecision)yesNoDecision;
						this.Question = "Do you want to remove " + cardDecision.Card.Title + " from the game?";
						this.TextForVotingPlayers = string.Format("Should {0} be removed from the game?", cardDecision.Card.Title);
					}
					break;
				case SelectionType.SelectTarget:
					this.Question = "Do you want to select a target?";
					this.TextForVotingPlayers = string.Format("Should {0} select a target?", heroName);
					break;
				case SelectionType.ShuffleTrashIntoDeck:
					// The same unanimous rule as the discard questions: an all-players shuffle
					// question sets no vote text.
					if (yesNoDecision.HeroTurnTakerController == null && yesNoDecision.RequireUnanimous)
					{
						this.Question = "Do all players want to shuffle their trash into their deck?";
					}
					else
					{
						this.Question = "Do you want to shuffle your trash into your deck?";
						this.TextForVotingPlayers = string.Format("Should {0} shuffle their trash into their deck?", heroName);
					}
					break;
				case SelectionType.SkipTurn:
					this.Question = "Do you want to skip the rest of your turn?";
					this.TextForVotingPlayers = string.Format("Should {0} skip the rest of their turn?", heroName);
					break;
				case SelectionType.UsePower:
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = yesNoDecision as YesNoCardDecision;
						this.Question = "Do you want to use the power on " + cardDecision.Card.Title + "?";
						this.TextForVotingPlayers = string.Format("Should {0} use the power on {1}?", heroName, cardDecision.Card.Title);
					}
					else
					{
						this.Question = "Do you want to use a power now?";
						this.TextForVotingPlayers = string.Format("Should {0} use a power now?", heroName);
					}
					break;
				case SelectionType.UsePowerTwice:
				{
					this.Question = "Do you want to use a power twice?";
					this.TextForVotingPlayers = string.Format("Should {0} use a power twice?", heroName);
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = yesNoDecision as YesNoCardDecision;
						// The generic "use a power twice" wording is upgraded only for hero
						// character cards whose first body line exists. That line is quoted as the
						// power's text, as in: use Title's "first body line" power twice.
						if (cardDecision.Card.IsCharacter && cardDecision.Card.IsHero && cardDecision.Card.Definition.Body.FirstOrDefault<string>() != null)
						{
							string cardTitle = cardDecision.Card.Title;
							string powerText = cardDecision.Card.Definition.Body.FirstOrDefault<string>();
							this.Question = "Do you want to use " + cardTitle + "'s \"" + powerText + "\" power twice?";
							this.TextForVotingPlayers = string.Format("Should {0} use {1}'s {2} power twice?", heroName, cardTitle, powerText);
						}
					}
					break;
				}
				case SelectionType.UsePowerAgain:
				{
					this.Question = "Do you want to use a power again?";
					this.TextForVotingPlayers = string.Format("Should {0} use a power again?", heroName);
					if (yesNoDecision is YesNoCardDecision)
					{
						YesNoCardDecision cardDecision = yesNoDecision as YesNoCardDecision;
						if (cardDecision.Card.IsCharacter && cardDecision.Card.IsHero && cardDecision.Card.Definition.Body.FirstOrDefault<string>() != null)
						{
							string cardTitle = cardDecision.Card.Title;
							string powerText = cardDecision.Card.Definition.Body.FirstOrDefault<string>();
							this.Question = "Do you want to use " + cardTitle + "'s \"" + powerText + "\" power again?";
							this.TextForVotingPlayers = string.Format("Should {0} use {1}'s {2} power again?", heroName, cardTitle, powerText);
						}
					}
					break;
				}
				}
				// Every yes/no decision gets these two buttons, whichever selection type branch
				// ran above.
				this.ButtonTitles = new string[]
				{
					"Yes",
					"No"
				};
				this.ButtonIndexes = new int[]
				{
					1,
					0
				};
			}
			else
			{
				// Unknown decision types keep every default, including the style, and are only
				// logged.
				Debug.LogWarning("Unhandled decision: " + decision);
			}
			// Runs after every branch. A window is dropped in favour of the natural view when
			// ShouldShowDecisionWindow finds no reason to show one.
			if (this.PresentationStyle == DecisionPresentationStyle.Window && !this.ShouldShowDecisionWindow())
			{
				this.PresentationStyle = DecisionPresentationStyle.Natural;
			}
		}

		/// <summary>
		/// Returns the button text for a location. A location owned by a card is named by its
		/// owner; otherwise the location kind is used. A deck is described as top or bottom only
		/// when toBottom carries a value.
		/// </summary>
		public static string FriendlyLocationName(Location location, bool? toBottom)
		{
			if (location.OwnerCard == null)
			{
				switch (location.Name)
				{
				case LocationName.NextToCard:
					return "Next to";
				case LocationName.OutOfGame:
					return "Out of Game";
				case LocationName.PlayArea:
					return "In Play";
				case LocationName.Deck:
					if (toBottom != null)
					{
						if (toBottom.Value)
						{
							return "Bottom of Deck";
						}
						return "Top of Deck";
					}
					else
					{
						return "Deck";
					}
				}
				// Location kinds without custom text fall back to the enum member's own name.
				return location.Name.ToString();
			}
			return location.OwnerName;
		}

		/// <summary>
		/// Limits the card choices to those whose Identifier equals the given string exactly, using
		/// ordinal, case-sensitive string equality.
		/// </summary>
		public void RestrictChoicesToIdentifier(string identifier, TutorialInteractionHint hint, bool enforceInteraction)
		{
			this.RestrictChoices((Card c) => c.Identifier == identifier, hint, enforceInteraction);
		}

		/// <summary>
		/// Filters the CardChoices sequence present at call time, so CardChoices must not be null.
		/// The filter is deferred, and the predicate runs each time RestrictedCardChoices is
		/// enumerated. The other restrictions are left untouched, but the hint and enforce flag are
		/// overwritten.
		/// </summary>
		public void RestrictChoices(Func<Card, bool> predicate, TutorialInteractionHint hint, bool enforceInteraction)
		{
			this.RestrictedCardChoices = from c in this.CardChoices
			where predicate(c)
			select c;
			this.TutorialInteractionHint = hint;
			this.EnforceTutorialInteraction = enforceInteraction;
		}

		/// <summary>
		/// Records a single allowed answer position along with the tutorial hint; any earlier card
		/// or skip restriction stays in place.
		/// </summary>
		public void RestrictAnswerIndex(int index, TutorialInteractionHint hint, bool enforceInteraction)
		{
			this.RestrictedAnswerIndex = new int?(index);
			this.TutorialInteractionHint = hint;
			this.EnforceTutorialInteraction = enforceInteraction;
		}

		/// <summary>
		/// Limits the player to skipping; it does not itself enable AllowSkip.
		/// </summary>
		public void RestrictToSkip(TutorialInteractionHint hint, bool enforceInteraction)
		{
			this.RestrictedToSkip = true;
			this.TutorialInteractionHint = hint;
			this.EnforceTutorialInteraction = enforceInteraction;
		}

		/// <summary>
		/// Clears all three kinds of restriction and resets the hint and enforce flag, undoing any
		/// mix of the Restrict calls.
		/// </summary>
		public void RemoveRestrictions()
		{
			this.RestrictedCardChoices = null;
			this.RestrictedAnswerIndex = null;
			this.RestrictedToSkip = false;
			this.TutorialInteractionHint = TutorialInteractionHint.None;
			this.EnforceTutorialInteraction = false;
		}

		/// <summary>
		/// Outside a multiplayer room the local player may always decide. Inside one, the local
		/// player may decide only when they control the decision's hero, so a decision without a
		/// hero is never decided unilaterally.
		/// </summary>
		public bool AllowedToMakeDecisionUnilaterally
		{
			get
			{
				bool result = true;
				if (MultiplayerManager.IsInRoom)
				{
					HeroTurnTakerController heroTurnTakerController = this.Decision.HeroTurnTakerController;
					if (heroTurnTakerController == null || !MultiplayerManager.IsControllingHero(heroTurnTakerController.TurnTaker.Identifier))
					{
						result = false;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// True only in a room, for a hero the local player does not control who is not marked AFK.
		/// This is the case that GetActionString labels "Suggest".
		/// </summary>
		public bool IsUnilateralDecisionForAnotherPlayer
		{
			get
			{
				bool result = false;
				if (MultiplayerManager.IsInRoom)
				{
					HeroTurnTakerController heroTurnTakerController = this.Decision.HeroTurnTakerController;
					if (heroTurnTakerController != null && !MultiplayerManager.IsControllingHero(heroTurnTakerController.TurnTaker.Identifier) && !MultiplayerManager.IsAfk(heroTurnTakerController.HeroTurnTaker))
					{
						result = true;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Chooses the action label. Offline, or for a hero the local player controls, it returns
		/// the given text. For another player's active hero it returns "Suggest", and for a
		/// heroless or AFK hero decision it returns "Vote". For example, "Play\nCard" becomes
		/// "Vote" when the hero is AFK.
		/// </summary>
		private string GetActionString(string basic)
		{
			HeroTurnTakerController heroTurnTakerController = this.Decision.HeroTurnTakerController;
			if (MultiplayerManager.IsInRoom && (heroTurnTakerController == null || !MultiplayerManager.IsControllingHero(heroTurnTakerController.HeroTurnTaker.Identifier)))
			{
				if (this.IsUnilateralDecisionForAnotherPlayer)
				{
					return "Suggest";
				}
				if (heroTurnTakerController == null || MultiplayerManager.IsAfk(heroTurnTakerController.HeroTurnTaker))
				{
					return "Vote";
				}
			}
			return basic;
		}

		/// <summary>
		/// A window is skipped only when all of these hold: the decision is a single card choice,
		/// MultiplayerManager reports every choice as a closed-hand view, there is a hero, and that
		/// hero is not AFK. Any other decision keeps its window.
		/// </summary>
		private bool ShouldShowDecisionWindow()
		{
			return !(this.Decision is SelectCardDecision) || !((SelectCardDecision)this.Decision).Choices.All((Card c) => MultiplayerManager.IsClosedHandView(c, null)) || this.Decision.HeroTurnTakerController == null || MultiplayerManager.IsAfk(this.Decision.HeroTurnTakerController.HeroTurnTaker);
		}

		/// <summary>
		/// Natural drag or tap play is refused only in a multiplayer room where the decision's hero
		/// is AFK. Such decisions fall back to a window or list.
		/// </summary>
		private bool CanUseNaturalDecision()
		{
			bool result = true;
			if (MultiplayerManager.IsInRoom && this.Decision.HeroTurnTakerController != null && MultiplayerManager.IsAfk(this.Decision.HeroTurnTakerController.HeroTurnTaker))
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Builds a fresh instance from the same decision and group, then copies only the text
		/// fields across. Style, interaction, choices, colors, skip flags and any tutorial
		/// restrictions on this instance are left as they were. Wording that depends on the current
		/// multiplayer state, such as Suggest or Vote, and card titles are recomputed.
		/// </summary>
		public void UpdatePresentationText()
		{
			UIDecisionPresentation uidecisionPresentation = new UIDecisionPresentation(this.Decision, this.DecisionGroup);
			this.Question = uidecisionPresentation.Question;
			this.ActionHintText = uidecisionPresentation.ActionHintText;
			this.Address = uidecisionPresentation.Address;
			this.HeroDetailActionHintText = uidecisionPresentation.HeroDetailActionHintText;
			this.FullCardPrimaryAction = uidecisionPresentation.FullCardPrimaryAction;
			this.SkipText = uidecisionPresentation.SkipText;
			this.AutoDecideText = uidecisionPresentation.AutoDecideText;
			this.ButtonTitles = uidecisionPresentation.ButtonTitles;
			this.TextForOtherPlayers = uidecisionPresentation.TextForOtherPlayers;
			this.TextForVotingPlayers = uidecisionPresentation.TextForVotingPlayers;
		}
	}
}
