/*
 * Fills a card's body area with text items built from the card's definition, choosing front or
 * back text from the flip state or an override. CreateCardBody clears the area, then lays it out
 * by card kind. Non-character cards get one ability item per body line. Hero character cards get a
 * single power box, or an incapacitated box when flipped. All other cards get power items, and
 * villain character cards add advanced, game play, setup and keyword boxes. Every item goes
 * through SetupCardBodyItem, which needs the static prefabs assigned first, and the area's depth
 * item is then copied to every child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.View
{
    public class UICardBodyFactory : MonoBehaviour
    {
        /// <summary>
        /// Static prefabs shared by every caller; SetupCardBodyItem instantiates them, so they must
        /// be set before any card body is built.
        /// </summary>
        public static Transform AbilityCardBodyItemPrefab;
        public static Transform PowerCardBodyItemPrefab;

        public static Transform CardBodyBoxPrefab;
        public static Transform HeroCardBodyBoxPrefab;

        /// <summary>
        /// resolveH is passed to ReplaceTemplates, and it also decides whether nemesis icons and
        /// the advanced box depend on the live game; a null overrideFlipped falls back to
        /// card.IsFlipped.
        /// </summary>
        public static void CreateCardBody(UICardBodyArea cardBodyArea, Card card, bool resolveH, bool? overrideFlipped = null, IEnumerable<Handelabra.Sentinels.Engine.Controller.Power> additionalPowers = null)
        {
            // Old items are removed first so that rebuilding the same area does not stack bodies.
            cardBodyArea.DespawnCardBodyItems();

            bool flipped = overrideFlipped ?? card.IsFlipped;

            // The chosen lines are reused below: as item text for non-character cards, as the hero
            // header through First, and as the villain keyword box text.
            IEnumerable<string> abilities = flipped ? card.Definition.FlippedBody : card.Definition.Body;
            if (!card.IsCharacter)
            {
                foreach (string ability in abilities)
                {
                    SetupCardBodyItem<UIAbilityCardBodyItem>(cardBodyArea, card, AbilityCardBodyItemPrefab, ability, resolveH: resolveH);
                }
            }

            UICardBodyBox box;
            // Hero character cards take this branch only; every other card, villain characters
            // included, gets the power and activatable items in the else branch.
            if (card.IsHero && card.IsCharacter)
            {
                if (flipped)
                {
                    string incap = string.Empty;
                    foreach (string ability in card.Definition.IncapacitatedAbilities)
                    {
                        // Templates are replaced here per entry, so the box below passes
                        // replaceTemplates false to avoid a second pass over the joined text.
                        incap += "[000000]{[-] " + UICardViewFactory.ReplaceTemplates(card, ability, resolveH: resolveH);
                        // The test compares text with the last entry, so a blank-line separator is
                        // left out after any entry whose text equals the last one.
                        if (ability != card.Definition.IncapacitatedAbilities.Last())
                            incap += "\n\n";
                    }
                    box = SetupCardBodyItem<UICardBodyBox>(cardBodyArea, card, CardBodyBoxPrefab, incap, replaceTemplates: false, resolveH: resolveH);
                    box.label.fontSize = 28;
                    box.HeaderLabel.gameObject.SetActive(false);
                    box.BackgroundSprite.color = HexColor.HexToRGB(card.Definition.BackgroundColor);
                }
                else
                {
                    // The box text is the first power and the header is the first body line; First
                    // throws if either list is empty.
                    box = SetupCardBodyItem<UICardBodyBox>(cardBodyArea, card, HeroCardBodyBoxPrefab, card.Definition.Powers.First(), resolveH: resolveH);
                    box.HeaderLabel.text = abilities.First();
                    box.BackgroundSprite.color = HexColor.HexToRGB(card.Definition.BackgroundColor);

                    if (card.HasNemesisIcons)
                    {
                        bool shouldShow = true;
                        // Without a game, or with resolveH false, the icon always shows; otherwise
                        // it shows only if some card in the game is a nemesis of this one.
                        if(card.Owner != null && card.Owner.Game != null && resolveH)
                            shouldShow = card.Owner.Game.GetAllCards().Any(c => card.Owner.Game.AreNemeses(c, card));

                        box.NemesisIconSprite.gameObject.SetActive(shouldShow);
                        if (shouldShow)
                        {
                            box.NemesisIconSprite.spriteName = card.Definition.NemesisIdentifiers.First() + "Icon";
                        }
                    }

                    if (additionalPowers != null)
                    {
                        foreach (var p in additionalPowers)
                        {
                            // Each extra power gets its own box headed by the title of its source
                            // card.
                            box = SetupCardBodyItem<UICardBodyBox>(cardBodyArea, card, HeroCardBodyBoxPrefab, p.Description, resolveH: resolveH);
                            box.HeaderLabel.text = p.CardSource.Card.Title;
                            var charCard = p.CardSource.TurnTakerController.CharacterCard;
                            // The color falls back to this card's background when the power's
                            // controller has no character card.
                            string theiColor = card.Definition.BackgroundColor;

                            if (charCard != null)
                            {
                                theiColor = charCard.Definition.BackgroundColor;
                            }

                            box.BackgroundSprite.color = HexColor.HexToRGB(theiColor);
                            // Both label anchors move by the same 20, shifting the label without
                            // changing its height.
                            box.label.topAnchor.absolute += 20;
                            box.label.bottomAnchor.absolute += 20;
                            box.label.ResetAndUpdateAnchors();
                        }
                    }

                }
            }
            else
            {
                foreach (string ability in card.Definition.Powers)
                {
                    SetupCardBodyItem<UIPowerCardBodyItem>(cardBodyArea, card, PowerCardBodyItemPrefab, ability, resolveH: resolveH);
                }
                foreach (var ability in card.Definition.ActivatableAbilities)
                {
                    // Activatable abilities reuse the power item, with the ability name underlined
                    // as its header, for example "[u]Name[/u]:".
                    SetupCardBodyItem<UIPowerCardBodyItem>(cardBodyArea, card, PowerCardBodyItemPrefab, ability.Text, resolveH: resolveH, overrideHeaderLabel: "[u]" + ability.Name + "[/u]:");
                }
            }

            if (card.IsVillain && card.IsCharacter)
            {
                string advanced = flipped ? card.Definition.FlippedAdvanced : card.Definition.Advanced;
                // The advanced box appears when there is no game, when the game is advanced, or
                // when resolveH is false.
                if (advanced != null && (card.Owner.Game == null || card.Owner.Game.IsAdvanced || !resolveH))
                {
                    SetupBox(cardBodyArea, card, new string[] { advanced }, "advanced", resolveH);
                }

                IEnumerable<string> gameplay = flipped ? card.Definition.FlippedGameplay : card.Definition.Gameplay;
                // SetupBox creates nothing for null or empty text, so a missing game play section
                // leaves no empty box.
                SetupBox(cardBodyArea, card, gameplay, "game play", resolveH);

                // Setup text is shown only on the front side.
                if (!flipped)
                {
                    SetupBox(cardBodyArea, card, card.Definition.Setup, "setup", resolveH);
                }

                IEnumerable<string> keywords = flipped ? card.Definition.FlippedKeywords : card.Definition.Keywords;
                string keywordString = keywords.ToCommaList();

                // The keywords, joined as a comma list, become the heading, and the body lines
                // become the box text.
                box = SetupBox(cardBodyArea, card, abilities, keywordString, resolveH: resolveH);

                // The box is null when the body lines are empty.
                if (box != null)
                {
                    box.label.alignment = NGUIText.Alignment.Center;
                    box.label.text = "[i]" + box.label.text + "[/i]";

                    // The box is narrowed to the middle 60% of the area, from 0.2 to 0.8.
                    box.widget.leftAnchor.relative = 0.2f;
                    box.widget.rightAnchor.relative = 0.8f;
                    box.widget.ResetAndUpdateAnchors();

                    if (card.HasNemesisIcons)
                    {
                        bool shouldShow = true;
                        if (card.Owner != null && card.Owner.Game != null && resolveH)
                            shouldShow = card.Owner.Game.GetAllCards().Any(c => card.Owner.Game.AreNemeses(c, card));

                        box.NemesisIconSprite.gameObject.SetActive(shouldShow);

                        if (shouldShow)
                        {
                            box.NemesisIconSprite.spriteName = card.Definition.NemesisIdentifiers.First() + "Icon";
                        }
                    }
                }
            }

            UIWidgetRelativeDepthUnit relativeDepth = cardBodyArea.GetComponent<UIWidgetRelativeDepthUnit>();
            // The true argument includes inactive children, and the area's own unit is part of the
            // result, so it is assigned its own depth item.
            UIWidgetRelativeDepthUnit[] childrenUnits = cardBodyArea.GetComponentsInChildren<UIWidgetRelativeDepthUnit>(true);
            foreach (UIWidgetRelativeDepthUnit childUnit in childrenUnits)
            {
                childUnit.depthItem = relativeDepth.depthItem;
            }
        }

        /// <summary>
        /// Joins all texts into one box with "{BR}{BR}" between entries, or returns null without
        /// creating anything when texts is null or empty.
        /// </summary>
        private static UICardBodyBox SetupBox(UICardBodyArea cardBodyArea, Card card, IEnumerable<string> texts, string heading, bool resolveH)
        {
            if (texts != null && texts.Count() > 0)
            {
                string text = texts.ToRecursiveString("{BR}{BR}");
                UICardBodyBox box = SetupCardBodyItem<UICardBodyBox>(cardBodyArea, card, CardBodyBoxPrefab, text, resolveH: resolveH);
                if (heading != null && heading != string.Empty)
                {
                    box.HeaderLabel.gameObject.SetActive(true);
                    box.HeaderLabel.text = heading;
                    box.HeaderLabel.UpdateNGUIText();
                    // The header's right edge is anchored to the same target as its left edge,
                    // offset by the text width, so it hugs the text; for example a left offset of
                    // 10 and a width of 120 give a right offset of 130.
                    box.HeaderLabel.rightAnchor.target = box.HeaderLabel.leftAnchor.target;
                    box.HeaderLabel.rightAnchor.relative = 0;
                    box.HeaderLabel.rightAnchor.absolute = box.HeaderLabel.leftAnchor.absolute + box.HeaderLabel.width;
                    box.HeaderLabel.ResetAndUpdateAnchors();
                }
                else
                {
                    box.HeaderLabel.gameObject.SetActive(false);
                }
                box.BackgroundSprite.color = HexColor.HexToRGB(card.Definition.BackgroundColor);
                return box;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Instantiates the prefab, fills its label, adds it to the area and forces an immediate
        /// NGUI layout refresh, then returns the item's T component.
        /// </summary>
        private static T SetupCardBodyItem<T>(UICardBodyArea cardBodyArea, Card card, Transform prefab, string text, bool replaceTemplates = true, bool resolveH = true, string overrideHeaderLabel = null) where T : UICardBodyItem
        {
            GameObject abilityItemGo = Instantiate(prefab).gameObject;
            abilityItemGo.SetActive(true);
            T cardBodyItem = abilityItemGo.GetComponent<T>();
            // The exact type comparison means the header override applies only when T is
            // UIPowerCardBodyItem itself.
            if (overrideHeaderLabel != null && typeof(T) == typeof(UIPowerCardBodyItem))
            {
                var uipci = cardBodyItem as UIPowerCardBodyItem;
                uipci.HeaderLabel.text = overrideHeaderLabel;
            }

            cardBodyItem.label.transform.localPosition = Vector3.zero;

            if (replaceTemplates)
            {
                cardBodyItem.label.text = UICardViewFactory.ReplaceTemplates(card, text, resolveH);
            }
            else
            {
                cardBodyItem.label.text = text;
            }
            cardBodyItem.label.color = Color.white;

            cardBodyArea.AddItem(cardBodyItem);

            // The scales are set after AddItem, so the item and its label end at unit scale
            // whatever AddItem does to the transform.
            abilityItemGo.transform.localScale = Vector3.one;
            cardBodyItem.label.transform.localScale = Vector3.one;

            // These calls recompute the label's text and anchors now and flag the label and its
            // parent as changed, so the new size takes effect before the widget's own anchors
            // update.
            cardBodyItem.label.UpdateNGUIText();
            cardBodyItem.label.ResetAndUpdateAnchors();
            cardBodyItem.label.SetDirty();
            cardBodyItem.label.MarkAsChanged();
            NGUITools.MarkParentAsChanged(cardBodyItem.label.gameObject);
            cardBodyItem.widget.ResetAndUpdateAnchors();

            return cardBodyItem;
        }
    }
}
