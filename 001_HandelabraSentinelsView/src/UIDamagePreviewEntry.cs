/*
 * Renders one row of the damage preview: a title label, an optional amount label, a damage-type or
 * icon sprite, and a button whose colors follow the card the row belongs to. Each Configure method
 * sets AssociatedCard, the title text and whichever extras it needs, switching that child on;
 * extras it doesn't touch stay as the prefab left them. Setting AssociatedCard recolors the button
 * right away. Start recolors once more so that rows which never get a card still use
 * DefaultBackgroundColor. Clicking a row that has a card opens that card in the full card panel.
 */
using System;
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.View;

namespace Handelabra.Sentinels.View
{
    public class UIDamagePreviewEntry : MonoBehaviour
    {

        public UILabel CardTitleLabel;
        public UILabel AmountLabel;
        public UISprite DamageTypeSprite;
        public UISprite IconSprite;
        public UISprite BackgroundSprite;
        public Color DefaultBackgroundColor;

        public UIButton Button;

        /// <summary>
        /// Not serialized by Unity, so the card reference exists only at run time and is never
        /// stored with the prefab or scene.
        /// </summary>
        [NonSerialized]
        private Card _associatedCard;

        public Card AssociatedCard
        {
            get
            {
                return _associatedCard;
            }
            set
            {
                _associatedCard = value;
                UpdateBackgroundColor();
            }
        }

        // Use this for initialization
        void Start()
        {
            UpdateBackgroundColor();
        }

        /// <summary>
        /// Picks the side color by card kind, checked in the order environment, hero, villain. A
        /// card with no owner, a card of none of the three kinds, and a row with no card all keep
        /// DefaultBackgroundColor.
        /// </summary>
        public void UpdateBackgroundColor()
        {
            Color color = DefaultBackgroundColor;

            if (AssociatedCard != null)
            {
                if (AssociatedCard.Owner != null)
                {
                    if (AssociatedCard.IsEnvironment)
                    {
                        color = GameConstants.EnvironmentBackgroundColor;
                    }
                    else if (AssociatedCard.IsHero)
                    {
                        color = GameConstants.HeroBackgroundColor;
                    }
                    else if (AssociatedCard.IsVillain)
                    {
                        color = GameConstants.VillainBackgroundColor;
                    }
                }
            }

            Button.SetDynamicColors(color, 0.5f, 0.97f);
        }

        /// <summary>
        /// Lowercases any non-empty text, so "OR" shows as "or"; null and empty strings are
        /// assigned as they are.
        /// </summary>
        public void SetText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text = text.ToLower();
            }
            CardTitleLabel.text = text;
        }

        public void ConfigureWithIncrease(IncreaseDamageAction action)
        {
            AssociatedCard = action.CardSource.Card;
            string text = action.SourceString;
            // The nemesis marker is appended before SetText, so it is lowercased along with the
            // source text.
            if (action.IsNemesisEffect)
            {
                text += " {nemesis}";
            }
            SetText(text);
            AmountLabel.gameObject.SetActive(true);
            AmountLabel.gradientTop = GameConstants.DamageIncreaseTopColor;
            AmountLabel.gradientBottom = GameConstants.DamageIncreaseBottomColor;
            // An increase of 2 shows as "+2"; reductions use "-" with their own gradient, and
            // multipliers use "x" with this same increase gradient.
            AmountLabel.text = "+" + action.AmountToIncrease;
        }

        public void ConfigureWithMultiplier(Card associatedCard, int amount)
        {
            AssociatedCard = associatedCard;
            SetText(associatedCard.Title);
            AmountLabel.gameObject.SetActive(true);
            AmountLabel.gradientTop = GameConstants.DamageIncreaseTopColor;
            AmountLabel.gradientBottom = GameConstants.DamageIncreaseBottomColor;
            AmountLabel.text = "x" + amount;
        }

        public void ConfigureWithReduce(ReduceDamageAction action)
        {
            AssociatedCard = action.CardSource.Card;
            SetText(action.SourceString);
            AmountLabel.gameObject.SetActive(true);
            AmountLabel.gradientTop = GameConstants.DamageReduceTopColor;
            AmountLabel.gradientBottom = GameConstants.DamageReduceBottomColor;
            AmountLabel.text = "-" + action.AmountToReduce;
        }

        public void ConfigureWithChangeType(ChangeDamageTypeAction action)
        {
            AssociatedCard = action.CardSource.Card;
            SetText(action.SourceString);
            DamageTypeSprite.gameObject.SetActive(true);
            // The sprite is looked up by the damage type's enum name, so the atlas needs a sprite
            // named after each type shown.
            DamageTypeSprite.spriteName = action.DamageType.ToString();
        }

        public void ConfigureWithImmune(ImmuneToDamageAction action)
        {
            AssociatedCard = action.CardSource.Card;
            SetText(action.SourceString);
            IconSprite.gameObject.SetActive(true);
            IconSprite.spriteName = "ImmuneToDamage";
        }

        public void ConfigureMakeDamageIrreducible(MakeDamageIrreducibleAction action)
        {
            AssociatedCard = action.CardSource.Card;
            SetText(action.SourceString);
            IconSprite.gameObject.SetActive(true);
            IconSprite.spriteName = "MakeDamageIrreducible";
        }

        public void ConfigureWithRedirectAction(RedirectDamageAction action)
        {
            AssociatedCard = action.CardSource.Card;
            SetText(action.SourceString);
            ConfigureWithRedirect();
        }

        public void ConfigureWithRedirectDecision(MakeDecisionAction makeDecision)
        {
            AssociatedCard = makeDecision.Decision.CardSource.Card;
            SetText(makeDecision.SourceString);
            ConfigureWithRedirect();
        }

        /// <summary>
        /// Shared by both redirect rows, which differ only in where the card and text come from:
        /// the redirect action itself, or the decision's card source and the decision action's
        /// source string.
        /// </summary>
        private void ConfigureWithRedirect()
        {
            IconSprite.gameObject.SetActive(true);
            IconSprite.spriteName = "RedirectDamage";
        }
        
        /// <summary>
        /// Turns the row into plain text: the title stretches to 7 units inside its anchor target's
        /// right edge and the background sprite is hidden. It sets no card, so callers assign
        /// AssociatedCard themselves if the row should be tinted and clickable.
        /// </summary>
        public void ConfigureWithText(string text, NGUIText.Alignment alignment = NGUIText.Alignment.Left)
        {
            CardTitleLabel.rightAnchor.relative = 1;
            CardTitleLabel.rightAnchor.absolute = -7;
            SetText(text);
            CardTitleLabel.alignment = alignment;
            BackgroundSprite.gameObject.SetActive(false);
        }

        /// <summary>
        /// The amount appears only when given, in the unchanged-damage gradient; without one the
        /// row is just the card title.
        /// </summary>
        public void ConfigureWithCard(Card card, int? amount = null)
        {
            AssociatedCard = card;
            SetText(card.Title);
            if (amount.HasValue)
            {
                AmountLabel.gameObject.SetActive(true);
                if (amount.HasValue)
                {
                    AmountLabel.text = amount.Value.ToString();
                }

                AmountLabel.gradientTop = GameConstants.DamageUnchangedTopColor;
                AmountLabel.gradientBottom = GameConstants.DamageUnchangedBottomColor;
            }
        }

        /// <summary>
        /// These decision kinds all reuse the generic decision row.
        /// </summary>
        public void ConfigureWithYesNoDecision(MakeDecisionAction makeDecision)
        {
            this.ConfigureWithUnknownDecision(makeDecision);
        }

        public void ConfigureWithSelectDamageTypeDecision(MakeDecisionAction makeDecision)
        {
            this.ConfigureWithUnknownDecision(makeDecision);
        }
        
        public void ConfigureWithMoveCardDecision(MakeDecisionAction makeDecision)
        {
            this.ConfigureWithUnknownDecision(makeDecision);
        }
        
        public void ConfigureWithSelectNumberDecision(MakeDecisionAction makeDecision)
        {
            this.ConfigureWithUnknownDecision(makeDecision);
        }
        
        public void ConfigureWithSelectTurnTakerDecision(MakeDecisionAction makeDecision)
        {
            this.ConfigureWithUnknownDecision(makeDecision);
        }

        public void ConfigureWithSelectTurnTakersDecision(MakeDecisionAction makeDecision)
        {
            this.ConfigureWithUnknownDecision(makeDecision);
        }

        /// <summary>
        /// Titled with the cancelling card rather than a source string. The icon is green when the
        /// cancelled damage targeted a hero and red otherwise. Callers pass only cancels of a
        /// DealDamageAction, as the cast requires.
        /// </summary>
        public void ConfigureWithCancelDamage(CancelAction cancel)
        {
            AssociatedCard = cancel.CardSource.Card;
            SetText(cancel.CardSource.Card.Title);
            IconSprite.gameObject.SetActive(true);
            if ((cancel.ActionToCancel as DealDamageAction).Target.IsHero)
            {
                IconSprite.spriteName = "CancelledDamageGreen";
            }
            else
            {
                IconSprite.spriteName = "CancelledDamageRed";
            }
        }

        /// <summary>
        /// Generic decision row: the card comes from the decision's card source, the text from the
        /// decision action, and a single decision icon marks it.
        /// </summary>
        public void ConfigureWithUnknownDecision(MakeDecisionAction makeDecision)
        {
            AssociatedCard = makeDecision.Decision.CardSource.Card;
            SetText(makeDecision.SourceString);
            IconSprite.gameObject.SetActive(true);
            IconSprite.spriteName = "MakeDecision";
        }

        /// <summary>
        /// Summarizes the options in the amount label, one symbol each joined by "/". Choices to
        /// increase, to reduce and anything else give "+/-/?", and no choices leave the label
        /// empty.
        /// </summary>
        public void ConfigureWithSelectFunctionDecision(MakeDecisionAction makeDecision)
        {
            var function = makeDecision.Decision as SelectFunctionDecision;
            AssociatedCard = function.CardSource.Card;
            SetText(makeDecision.SourceString);
            AmountLabel.gameObject.SetActive(true);
            AmountLabel.gradientTop = GameConstants.DamageUnchangedTopColor;
            AmountLabel.gradientBottom = GameConstants.DamageUnchangedBottomColor;
            string content = string.Empty;
            for (int i = 0; i < function.Choices.Count(); i++)
            {
                Function f = function.Choices.ElementAt(i);
                if (f.SelectionType == SelectionType.IncreaseDamage)
                {
                    content += "+";
                }
                else if (f.SelectionType == SelectionType.ReduceDamage)
                {
                    content += "-";
                }
                else
                {
                    content += "?";
                }

                if (i < function.Choices.Count() - 1)
                {
                    content += "/";
                }
            }

            AmountLabel.text = content;
        }

        public void ConfigureWithDestroyCardAction(DestroyCardAction destroyCard)
        {
            AssociatedCard = destroyCard.CardSource.Card;
            SetText(destroyCard.SourceString);
            IconSprite.gameObject.SetActive(true);
            IconSprite.spriteName = "Destroy";
        }

        /// <summary>
        /// NGUI sends OnClick when the row is clicked. Rows without a card, such as separators, do
        /// nothing; any other row logs the view and opens its card full size.
        /// </summary>
        public void OnClick()
        {
            if (AssociatedCard != null)
            {
                Analytics.LogShowDamagePreviewFullCard(AssociatedCard);
                UIGameView.Instance.FullCardPanel.ShowFullCard(null, AssociatedCard);
            }
        }
    }
}
