/*
 * Pops up a box of buttons beside a tapped card, one for each power or ability that card offers in
 * the current decision. ShowPowersOrAbilities toggles the box. A repeat tap on the same card while
 * the box is open clears and hides it, and any other tap rebuilds it: the box is sized, anchored
 * to the card, moved back on screen, and filled with buttons through AddItem. AddItem stacks each
 * new button under the last one in the buttons list, so Clear must run before a rebuild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
    public class UIPowerConfirmDialog : MonoBehaviour
    {
        public Transform buttonPrefab;
        public UIWidget box;

        /// <summary>
        /// The instantiated choice buttons, in top-to-bottom order. AddItem anchors each new button
        /// to the last entry, and Clear destroys and empties them.
        /// </summary>
        [NonSerialized]
        private List<GameObject> buttons = new List<GameObject>();

        /// <summary>
        /// The card the box is shown for. It is compared on the next tap to decide whether to hide
        /// the box or rebuild it.
        /// </summary>
        [NonSerialized]
        private UICardView _associatedCardView;

        #region public methods
        static int BorderWidth = 4; //the amount of space to put between two different button choices

        /// <summary>
        /// Also forgets the associated card, so a later tap on that same card rebuilds the box
        /// rather than hiding it.
        /// </summary>
        public void Clear()
        {
            foreach (var item in buttons)
            {
                // MonoBehaviour.DestroyObject() is deprecated.
                UnityEngine.Object.Destroy(item);
            }

            buttons.Clear();

            _associatedCardView = null;
        }

        public void ShowPowersOrAbilities(UIDecisionAnswer answer)
        {
            // Puts this dialog's panel 10 depth units above the panel that holds the tapped card,
            // so the box draws over it. With no parent panel, the depth is left unchanged.
            UIPanel panel = NGUITools.FindInParents<UIPanel>(answer.transform);
            if(panel != null){
                this.GetComponent<UIPanel>().depth = panel.depth + 10;    
            }

            UICardView cardView = answer.GetComponent<UICardView>();

            UIDecisionPresentation decisionPresentation = answer.DecisionPresentation;

            //we allow restricting card choices during the token discard phase.
            bool allowed = (answer.DecisionPresentation.RestrictedCardChoices == null || answer.DecisionPresentation.RestrictedCardChoices.Contains(cardView.Card));
            // Hint mode needs an allowed card in tutorial mode whose decision carries a hint. With
            // no restriction list, every card counts as allowed.
            bool isInTutorialInteractionHintMode = allowed && UIGameView.Instance.IsTutorialMode && decisionPresentation.TutorialInteractionHint != TutorialInteractionHint.None;

            if (cardView == _associatedCardView && gameObject.activeSelf)
            {
                //if our target is reselected, and the tooltip is already displaying,
                //we should stop showing the tooltip
                //ignore this if we are in tutorial interaction hint mode.
                if (!isInTutorialInteractionHintMode)
                {
                    Clear();
                    gameObject.SetActive(false);

                    //remove the tutorial hint arrow, if it exists.
                    if (UIGameView.Instance.IsTutorialMode)
                    {
                        UIGameView.Instance.RemoveTutorialHintArrow();
                    }
                }
            }
            else
            {
                EffectsHelper.PlaySelectEffect();

                gameObject.SetActive(true);

                Clear();

                _associatedCardView = cardView;

                //from decisionPresentation, get power or ability choices
                IDecision pDecision = null;
                IEnumerable<IChoosableText> choices = null;

                // The decision is expected to be one of these two types. Choices are narrowed to
                // those whose card controller's card is the tapped card, and they are read below
                // without a null check.
                if (decisionPresentation.Decision is UsePowerDecision)
                {
                    pDecision = decisionPresentation.Decision as UsePowerDecision;
                    choices = (from p in (pDecision as UsePowerDecision).Choices
                               where p.CardController.Card == cardView.Card
                               select p).Cast<IChoosableText>();
                }
                else if (decisionPresentation.Decision is ActivateAbilityDecision)
                {
                    pDecision = decisionPresentation.Decision as ActivateAbilityDecision;
                    choices = (from p in (pDecision as ActivateAbilityDecision).Choices
                               where p.CardController.Card == cardView.Card
                               select p).Cast<IChoosableText>();
                }

                // The box height is 15, plus the larger of 44 and the description length for each
                // choice, plus BorderWidth for each choice. For example, descriptions of 30 and 60
                // characters give 15 + 44 + 60 + 8 = 127.
                int height = 15 + choices.Select(p => Mathf.Max(44, p.Description.Length)).Sum() + (BorderWidth * choices.Count());

                // The box bottom sits 10 units above the card's top edge, and the box top sits
                // height units above it. Horizontally it spans from half a card width left of the
                // card to half a card width right of it (relative -0.5 to 1.5), so it is twice the
                // card's width.
                box.bottomAnchor.target = cardView.transform;
                box.bottomAnchor.relative = 1;
                box.bottomAnchor.absolute = 10;

                box.leftAnchor.target = cardView.transform;
                box.leftAnchor.relative = -0.5f;
                box.leftAnchor.absolute = 0;

                box.rightAnchor.target = cardView.transform;
                box.rightAnchor.relative = 1.5f;
                box.rightAnchor.absolute = 0;

                box.topAnchor.target = cardView.transform;
                box.topAnchor.relative = 1;
                box.topAnchor.absolute = height;

                box.ResetAndUpdateAnchors();

                //at this point, the box is either underneath the card, or above it.
                //the size and shape of the box are sufficient to determine the best location for the choices.
                Bounds worldBounds = NGUIMath.CalculateAbsoluteWidgetBounds(box.transform);
                Camera cam = NGUITools.FindCameraForLayer(box.gameObject.layer);
                // Only the lower-left corner is converted to screen space, and its x decides
                // whether the box is shifted sideways.
                var screenBounds = cam.WorldToScreenPoint(worldBounds.min);

                float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(box.gameObject);

                //if the tooltip would go off the left side of the screen,
                //move it to the right half the screen.
                if (screenBounds.x < 0)
                {
                    //ensure that the card is still visible.
                    int amount = Mathf.CeilToInt(((-screenBounds.x) + 10) * pixelSizeAdjustment);
                    // Both anchors get the same offset, so the box slides sideways without
                    // changing width. For example, a corner at x = -30 with a pixel adjustment of
                    // 1 gives ceil(40) = 40 units to the right.
                    box.leftAnchor.absolute = amount;

                    box.rightAnchor.absolute = amount;
                    box.ResetAndUpdateAnchors();
                }
                else if (screenBounds.x > Screen.width)
                {
                    //ensure that the card is still visible.
                    int amount = Mathf.CeilToInt(((Screen.width - screenBounds.x) - 10) * pixelSizeAdjustment);
                    // Here the amount is negative, so the box moves left. For example, a screen
                    // width of 1000 and a corner at x = 1020 give (1000 - 1020) - 10 = -30.
                    box.leftAnchor.absolute = amount;

                    box.rightAnchor.absolute = amount;
                    box.ResetAndUpdateAnchors();
                }

                if((cardView.Card.IsHero) && (cardView.Card.IsCharacter))
                {
                    //if the card is a character, reverse its order
                    //so the ordering looks like:
                    //PowerName A
                    //^
                    //PowerName
                    choices = choices.Reverse();
                }

                foreach (var choice in choices)
                {
                    var item = AddItem(choice);

                    // AnswerIndex is the choice's position in the decision's full choice list, not
                    // in the filtered or reversed list. The index therefore still points at the
                    // right power or ability after the reversal above.
                    if (allowed)
                    {
                        UIDecisionAnswer itemAnswer = item.AddComponent<UIDecisionAnswer>();
                        itemAnswer.DecisionPresentation = answer.DecisionPresentation;
                        itemAnswer.AllowClick = true;

                        if (pDecision is UsePowerDecision)
                        {
                            itemAnswer.AnswerIndex = (pDecision as UsePowerDecision).Choices.IndexOf(choice as Power);
                        }
                        else if (pDecision is ActivateAbilityDecision)
                        {
                            itemAnswer.AnswerIndex = (pDecision as ActivateAbilityDecision).Choices.IndexOf(choice as ActivatableAbility);
                        }
                        itemAnswer.SupportDoubleClick = false;
                        itemAnswer.IsConfirmation = true;
                    }
                    else
                    {
                        // Cards outside the restricted choices still list their choices, but only
                        // as disabled buttons.
                        UIButton uiButton = item.GetComponent<UIButton>();
                        uiButton.isEnabled = false;
                    }
                }

                if(isInTutorialInteractionHintMode)
                {
                    //display a normal arrow rotated 180 degrees to point at the tooltip.
                    UIGameView.Instance.ShowTutorialHintArrow(box.gameObject, decisionPresentation, TutorialInteractionHint.SingleClick);
                }
            }
        }

        #endregion
        #region helper methods

        /// <summary>
        /// Instantiates a button under the box and labels it with the description after template
        /// replacement. The first button's top sits BorderWidth below the box top, and each later
        /// button's top sits BorderWidth below the previous button's bottom. Each bottom is set
        /// BorderWidth plus height below the same reference, so every button is exactly height
        /// tall.
        /// </summary>
        GameObject AddItem(IChoosableText choosable)
        {
            Transform trans = (Transform)Transform.Instantiate(this.buttonPrefab);
            GameObject gameObject = trans.gameObject;
            trans.parent = this.box.transform;
            NGUITools.MarkParentAsChanged(gameObject);
            // The scale is reset to one because changing the parent keeps the world scale, which
            // would otherwise carry the parent's scale into the local scale.
            trans.localScale = UnityEngine.Vector3.one;

            UILabel label = gameObject.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = UICardViewFactory.ReplaceTemplates(choosable.CardController.Card, choosable.Description, true);
            }

            //calculate the height of the button.
            int height = Mathf.Max(44, choosable.Description.Length);

            // Without a UISprite the button is neither sized nor anchored, but it is still added
            // to buttons.
            UISprite sprite = gameObject.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.height = height;

                sprite.leftAnchor.target = box.transform;
                sprite.leftAnchor.relative = 0;
                sprite.leftAnchor.absolute = BorderWidth;

                sprite.rightAnchor.target = box.transform;
                sprite.rightAnchor.relative = 1;
                sprite.rightAnchor.absolute = -BorderWidth;

                if (buttons.Count == 0)
                {
                    sprite.topAnchor.target = box.transform;
                    sprite.topAnchor.relative = 1;
                    sprite.topAnchor.absolute = -BorderWidth;

                    sprite.bottomAnchor.target = box.transform;
                    sprite.bottomAnchor.relative = 1;
                }
                else
                {
                    //connect the current button's top to the bottom of the last button.
                    Transform lastButtonTransform = buttons.Last().transform;
                    sprite.topAnchor.target = lastButtonTransform;
                    sprite.topAnchor.relative = 0;
                    sprite.topAnchor.absolute = -BorderWidth;

                    sprite.bottomAnchor.target = lastButtonTransform;
                    sprite.bottomAnchor.relative = 0;
                }

                sprite.bottomAnchor.absolute = -(BorderWidth + height);

                sprite.ResetAndUpdateAnchors();
            }

            buttons.Add(gameObject);

            return gameObject;
        }

        #endregion
    }
}
