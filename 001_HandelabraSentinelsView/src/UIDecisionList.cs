/*
 * Shows a fading-in dialog of NGUI buttons, either the answers to one decision (ShowDecision) or a
 * choice of which player's decision to make first or next (ShowDecisions). Both paths call AddItem
 * for every button. AddItem records each button in the shared buttons list, and UpdateDialogSizing
 * reads that list's count to grow the box from its recorded original height. Clear empties the
 * list again, and ShowDecisions calls it at the start. Each answer button gets a component
 * carrying its decision and answer index. Each player button instead gets a UIDecisionSelection
 * with its decision and the whole group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
    public class UIDecisionList : UIDecisionDialog
    {

        public UIGrid grid;
        public GameObject buttonPrefab;

        public UISprite anchorSprite;
        public UISprite box;

        [NonSerialized]
        private int originalHeight;

        [NonSerialized]
        private List<UnityEngine.GameObject> buttons =
            new List<UnityEngine.GameObject>();

        /// <summary>
        /// Verb used in the ShowDecisions title; a verb title is built only when every
        /// presentation's selection type is a key here, and two types share "play".
        /// </summary>
        private Dictionary<SelectionType, string> makeDecisionsTypes = new Dictionary<SelectionType, string>()
        {
            {SelectionType.DestroyCard,"destroy"},
            {SelectionType.DiscardCard,"discard"},
            {SelectionType.MoveCard,"move"},
            {SelectionType.DrawCard,"draw"},
            {SelectionType.PlayCard,"play"},
            {SelectionType.SelectCardInRunOrder,"play"},
        };

        /// <summary>
        /// Label of the extra button ShowDecisions adds when all decisions are treated as optional.
        /// </summary>
        public string NoneButtonText;

        void Start()
        {
            _fullCardScaleFactor = 0.4f;
        }

        /// <summary>
        /// Each button is taken out of the grid before being destroyed, and the list is emptied so
        /// the next UpdateDialogSizing counts only new buttons.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            foreach (var button in buttons)
            {
                grid.RemoveChild(button.transform);
                Destroy(button);
            }
            buttons.Clear();
        }

        /// <summary>
        /// Adds one button per entry in ButtonTitles, then at most one skip or auto-decide button,
        /// schedules the resize and fades the dialog in; it does not call Clear itself.
        /// </summary>
        public override void ShowDecision(UIDecisionPresentation presentation)
        {
            base.ShowDecision(presentation);
            // Only the first call records the height, so repeated shows keep sizing from the
            // unexpanded box.
            if (this.originalHeight == 0)
            {
                this.originalHeight = this.box.height;
            }

            int i = 0;
            int j;
            foreach (string buttonTitle in presentation.ButtonTitles)
            {
                var button = AddItem(buttonTitle);
                // Keyboard slots are numbered from 1, so the first title gets item 1.
                ApplyKeyBinding(button.Button, i + 1);

                //Get index of current item
                j = i;
                // ButtonIndexes maps display position to answer index; for example {2, 5} makes
                // the second button answer 5. It must have at least as many entries as
                // ButtonTitles or ElementAt throws.
                if (presentation.ButtonIndexes != null)
                {
                    j = presentation.ButtonIndexes.ElementAt(i);
                }

                //Check for restricted answer
                if (presentation.RestrictedAnswerIndex.HasValue)
                {
                    // With a restricted answer only the matching button is enabled, and only that
                    // button gets an answer component, so it alone can be clicked to answer.
                    button.Button.isEnabled = j == presentation.RestrictedAnswerIndex.Value;
                    if (button.Button.isEnabled)
                    {
                        UIDecisionAnswer answer = button.gameObject.AddComponent<UIDecisionAnswer>();
                        answer.VoteMarker = button.VoteMarker;
                        answer.DecisionPresentation = presentation;
                        answer.AnswerIndex = j;
                        answer.AllowClick = true;
                        answer.SupportDoubleClick = false;
                    }
                }
                else
                {
                    // With no restriction, every title button becomes a clickable answer.
                    UIDecisionAnswer answer = button.gameObject.AddComponent<UIDecisionAnswer>();
                    answer.VoteMarker = button.VoteMarker;
                    answer.DecisionPresentation = presentation;
                    answer.AnswerIndex = j;
                    answer.AllowClick = true;
                    answer.SupportDoubleClick = false;
                }

                if (presentation.ButtonColors != null)
                {
                    // ElementAtOrDefault gives the default Color (all channels zero) when there
                    // are fewer colors than titles.
                    Color c = presentation.ButtonColors.ElementAtOrDefault(i);
                    button.Button.defaultColor = c;
                    button.Button.SetDynamicColors(c);
                }

                i++;
            }

            // Skip takes precedence, so a dialog never gets both extra buttons. Unlike the title
            // buttons, neither extra button is given an AnswerIndex or a key binding.
            if (presentation.AllowSkip)
            {
                var button = AddItem(presentation.SkipText);

                UIDecisionAnswer answer = button.gameObject.AddComponent<UIDecisionAnswer>();
                answer.VoteMarker = button.VoteMarker;
                answer.DecisionPresentation = presentation;
                answer.AllowClick = true;
                answer.SupportDoubleClick = false;

                button.Button.SetDynamicColors(GameConstants.DecisionListSkipButtonColor);
            }
            else if (presentation.AllowAutoDecide)
            {
                var button = AddItem(presentation.AutoDecideText);

                UIDecisionAnswer answer = button.gameObject.AddComponent<UIDecisionAnswer>();
                answer.VoteMarker = button.VoteMarker;
                answer.DecisionPresentation = presentation;
                answer.AllowClick = true;
                answer.SupportDoubleClick = false;

                button.Button.SetDynamicColors(GameConstants.DecisionListChooseForMeButtonColor);
            }

            // Sizing runs as a coroutine so it happens after the new buttons exist at the end of
            // the frame.
            StartCoroutine(UpdateDialogSizing());

            TweenAlpha.Begin(this.gameObject, GameConstants.DialogAppearDuration, 1.0f);
        }

        /// <summary>
        /// Binds an explicit input code in the DecisionList context and always sets the given hint
        /// text.
        /// </summary>
        private void ApplyKeyBinding(UIButton uiButton, InputCode code, string text)
        {
            if (uiButton != null)
            {
                var keyBinding = uiButton.gameObject.AddComponent<UICustomKeyBinding>();
                keyBinding.Contexts = new KeyboardContext[]{
                KeyboardContext.DecisionList
                };
                keyBinding.CustomInputCode = code;
                keyBinding.SearchForKeyboardHint();
                keyBinding.SetKeyboardHintText(text);
                keyBinding.ShowHintPolicy = KeyboardHintPolicy.Some;
            }
        }

        /// <summary>
        /// Turns a 1-based item number into an input code and hint text; a null hint hides the
        /// keyboard hint.
        /// </summary>
        private void ApplyKeyBinding(UIButton uiButton, int index)
        {
            if (uiButton != null)
            {
                var keyBinding = uiButton.gameObject.AddComponent<UICustomKeyBinding>();
                keyBinding.Contexts = new KeyboardContext[]{
                KeyboardContext.DecisionList
                };
                keyBinding.CustomInputCode = UICustomKeyBinding.GetInputCodeForItem(index);
                keyBinding.SearchForKeyboardHint();
                keyBinding.ShowHintPolicy = KeyboardHintPolicy.Some;
                string hintText = UICustomKeyBinding.GetOutputForIndex(index);
                if (hintText != null)  // Null means that no keyboard hints are supported in this slot.
                {
                    keyBinding.SetKeyboardHintText(hintText);
                }
                else
                {
                    keyBinding.HideKeyboardHint();
                }
            }
        }

        /// <summary>
        /// After one second, auto-decides when allowed, otherwise picks answer 0.
        /// </summary>
        private IEnumerator StressTestChooseAnswer(IDecision decision)
        {
            yield return new WaitForSeconds(1.0f);
            if (decision.AllowAutoDecide)
            {
                decision.AutoDecide();
            }
            else
            {
                decision.ChooseIndex(0);
            }
        }

        /// <summary>
        /// Builds a "Select the first/next player to …" title, one button per presentation, and a
        /// None button when all decisions count as optional. It then resizes, shows a source card
        /// if one exists and fades in. presentations must be non-empty, because with none every All
        /// check passes and First throws.
        /// </summary>
        public void ShowDecisions(IEnumerable<UIDecisionPresentation> presentations, bool isFirst)
        {
            this.gameObject.SetActive(true);
            Clear();
            TemporaryHideButton.gameObject.SetActive(UIGameView.Instance.AllowTemporaryDecisionHiding());
            //Title
            string decisionTypeText = "first";
            if (!isFirst)
            {
                decisionTypeText = "next";
            }
            string decisionMakeText = null;
            IEnumerable<SelectionType> decisionTypes = presentations.Select(p => p.Decision.SelectionType);
            // The verb comes from the first presentation's type. For example, all DiscardCard
            // decisions as SelectCardsDecision with NumberOfCards 2 give "Select the first player
            // to discard 2 cards".
            if (decisionTypes.All(t => makeDecisionsTypes.ContainsKey(t)))
            {
                string decisionItemTypeText = "cards";
                if (presentations.All(p => p.Decision is SelectCardsDecision))
                {
                    //Check SelectCardsDecision count
                    SelectCardsDecision scd = presentations.First().Decision as SelectCardsDecision;
                    // Only the first decision's count is read. A null count keeps "cards", and a
                    // count of 1 or less gives "a card".
                    if (scd.NumberOfCards.HasValue)
                    {
                        if (scd.NumberOfCards.Value > 1)
                        {
                            decisionItemTypeText = scd.NumberOfCards.Value + " cards";
                        }
                        else
                        {
                            decisionItemTypeText = "a card";
                        }
                    }
                }
                else if (presentations.All(p => p.Decision is SelectCardDecision))
                {
                    decisionItemTypeText = "a card";
                }
                else if (presentations.All(p => p.Decision is YesNoDecision))
                {
                    decisionItemTypeText = "a card";
                    // Yes/no decisions say "a card" unless they are all amount decisions and the
                    // first has an Amount above 1, e.g. 3 gives "3 cards".
                    if (presentations.All(p => p.Decision is YesNoAmountDecision))
                    {
                        YesNoAmountDecision scd = presentations.First().Decision as YesNoAmountDecision;
                        if (scd.Amount.HasValue)
                        {
                            if (scd.Amount.Value > 1)
                            {
                                decisionItemTypeText = scd.Amount.Value + " cards";
                            }
                        }
                    }
                }
                SelectionType selectionType = decisionTypes.First();
                decisionMakeText = makeDecisionsTypes[selectionType] + " " + decisionItemTypeText;

            }
            else
            {
                decisionMakeText = "make a decision";
            }

            if (decisionMakeText != null)
            {
                this.titleLabel.text = "Select the " + decisionTypeText + " player to " + decisionMakeText;
            }
            else
            {
                this.titleLabel.text = "Select which decision to make";
            }

            if (this.originalHeight == 0)
            {
                this.originalHeight = this.box.height;
            }

            var ds = presentations.Select(p => p.Decision);
            for (int i = 0; i < presentations.Count(); i++)
            {
                UIDecisionPresentation presentation = presentations.ElementAt(i);
                string text = presentation.Title;

                if (ShouldUseVotingTitle(presentation))
                {
                    text = presentation.TextForVotingPlayers;
                }

                //Additional button colouring
                Color c = GameConstants.DecisionListDefaultButtonColor;
                // With a verb title, the button shows the hero's name instead of the decision or
                // voting title. It is tinted with the hero character card's background colour when
                // one is defined.
                if (decisionMakeText != null)
                {
                    //Players
                    text = presentation.Decision.HeroTurnTakerController.Name;
                    Card card = presentation.Decision.HeroTurnTakerController.CharacterCard;
                    if (card.Definition.BackgroundColor != null)
                    {
                        c = HexColor.HexToRGB(card.Definition.BackgroundColor);
                    }
                }

                UIDecisionListButton button = AddItem(text);
                // Each selection gets its own decision plus the full group; ds is a lazy query
                // over presentations, re-evaluated on each use.
                UIDecisionSelection decisionItems = button.gameObject.AddComponent<UIDecisionSelection>();
                decisionItems.Decision = presentation.Decision;
                decisionItems.DecisionGroup = ds;

                //Colours
                button.Button.SetDynamicColors(c);
            }

            //Add Skip if all decisions are optional
            var allOptional = presentations.All(d => d.Decision.IsOptional);
            // For SelectCardsDecision groups, optionality comes from the first decision's
            // RequiredDecisions being 0, replacing IsOptional. Yes/no groups are checked last and
            // always count as optional.
            if (presentations.All(d => d.Decision is SelectCardsDecision))
            {

                var skip = presentations.First().Decision as SelectCardsDecision;
                if (skip != null)
                {
                    allOptional = skip.RequiredDecisions.HasValue && skip.RequiredDecisions.Value == 0;
                }
            }
            if (presentations.All(d => d.Decision is YesNoDecision))
            {
                allOptional = true;
            }
            if (allOptional)
            {
                string text = NoneButtonText;
                UIDecisionListButton button = AddItem(text);
                // The None component receives every presentation, so one click declines them all.
                var decisionNone = button.gameObject.AddComponent<UIDecisionNone>();
                decisionNone.Presentations = presentations;

                //Colours
                button.Button.SetDynamicColors(GameConstants.DecisionListSkipButtonColor);
            }

            StartCoroutine(UpdateDialogSizing());

            //Find SourceCard for Card Viewer
            var decision = presentations.FirstOrDefault(p => (p.Decision.CardSource != null) && (p.Decision.CardSource.Card != null));
            if (decision != null)
            {
                StartCoroutine(ShowSourceCard(decision.Decision.CardSource.Card));
            }

            TweenAlpha.Begin(this.gameObject, GameConstants.DialogAppearDuration, 1.0f);
        }

        /// <summary>
        /// After one second, starts the game view's selection of this decision within its group.
        /// </summary>
        private IEnumerator StressTestChooseDecision(IDecision decision, IEnumerable<IDecision> decisionGroup)
        {
            yield return new WaitForSeconds(1);
            StartCoroutine(UIGameView.Instance.SelectDecision(decision, decisionGroup));
        }

        /// <summary>
        /// Waits for the end of frame so buttons added this frame are counted. Example: original
        /// height 100, 3 buttons, cellHeight 40 gives height 100 + 3 × 42 = 226. The grid is raised
        /// by (3 − 1) × 40 / 2 = 40 so the column is centred.
        /// </summary>
        private IEnumerator UpdateDialogSizing()
        {
            yield return new WaitForEndOfFrame();

            this.box.height = this.originalHeight + Mathf.RoundToInt(
                this.buttons.Count * (this.grid.cellHeight + 2));

            this.grid.transform.localPosition = new Vector3(
                0, (this.buttons.Count - 1) * this.grid.cellHeight / 2, 0);

            this.grid.repositionNow = true;
            this.box.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Instantiates the prefab under the grid at unit scale and stretches its sprite between 5%
        /// and 95% of anchorSprite. It then repositions the grid and records the button for Clear
        /// and sizing.
        /// </summary>
        public UIDecisionListButton AddItem(string buttonText)
        {
            GameObject buttonGO = NGUITools.AddChild(this.grid.gameObject, this.buttonPrefab);
            buttonGO.transform.localScale = Vector3.one;

            UIDecisionListButton button = buttonGO.GetComponent<UIDecisionListButton>();
            button.Label.text = buttonText;
            button.Sprite.leftAnchor.target = this.anchorSprite.transform;
            button.Sprite.leftAnchor.relative = 0.05f;
            button.Sprite.rightAnchor.target = this.anchorSprite.transform;
            button.Sprite.rightAnchor.relative = 0.95f;

            button.Sprite.ResetAnchors();

            grid.Reposition();

            buttons.Add(button.gameObject);

            return button;
        }
    }
}
