/*
 * Shows one periodical: its title, description, villain and environment art, award and advanced
 * flag, plus a live label giving its issue status. ConfigureWithPeriodical stores the periodical
 * and fills the widgets once. The title gradient takes its bottom color from the villain's card
 * and its top color from the first hero's card, each using a scenario promo variant when one is
 * set. Update rebuilds the time label every frame from the stored dates and the current UTC time,
 * so the countdown ticks without reconfiguring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class PeriodicalView : MonoBehaviour
    {
        /// <summary>
        /// Day without a leading zero, abbreviated month name in the current culture, and
        /// four-digit year.
        /// </summary>
        private const string DateFormat = "d MMM yyyy";

        public UILabel TitleLabel;
        public UILabel DescriptionLabel;
        public UILabel TimeLabel;

        /// <summary>
        /// Set only by ConfigureWithPeriodical; Update reads it every frame.
        /// </summary>
        public Periodical Periodical { get; private set; }

        public UISprite AwardOverlaySprite;
        public UISprite AwardColorSprite;
        public UILabel AwardLabel;
        public UIWidget AdvancedIndicator;
        public UISprite AwardTypeSprite;

        /// <summary>
        /// Large art paired with a small sprite; the small one is hidden when the large texture
        /// ends up empty.
        /// </summary>
        public UITexture LargeEnvironmentTexture;
        public UISprite SmallEnvironmentSprite;

        public UITexture LargeVillainTexture;
        public UITexture LargeVillainEffectsTexture;

        public UISprite SmallVillainSprite;

        public UISprite DescriptionSprite;

        // Use this for initialization
        void Start()
        {
        }
        
        // Update is called once per frame
        void Update()
        {
            // The label is cleared when there is no periodical or either date is missing.
            if (TimeLabel != null)
            {
                string text = string.Empty;
                if (this.Periodical != null)
                {
                    DateTime? startDate = this.Periodical.StartDate;
                    DateTime? endDate = this.Periodical.EndDate;
                    if (startDate != null && endDate != null)
                    {
                        DateTime utcNow = DateTime.UtcNow;
                        // Comparisons use DateTime.UtcNow; at exactly the start or end instant the
                        // issue counts as current.
                        if (startDate != null && utcNow < startDate)
                        {
                            text = string.Format("Future Issue\nAvailable {0}", startDate.Value.ToString(DateFormat));
                        }
                        else if (endDate != null && utcNow > endDate)
                        {
                            text = string.Format("Back Issue\nEnded {0}", endDate.Value.ToString(DateFormat));
                        }
                        else
                        {
                            // Time remaining
                            TimeSpan remaining = endDate.Value.Subtract(utcNow);
                            // Example: 1 day, 2 hours, 3 minutes and 4 seconds remaining shows
                            // "01:02:03:04 left"; the 00 format pads to two digits, but 100 or
                            // more days print three.
                            text = string.Format("Current Issue\n{0:00}:{1:00}:{2:00}:{3:00} left", remaining.Days, remaining.Hours, remaining.Minutes, remaining.Seconds);
                        }
                    }
                }
                TimeLabel.text = text;
            }
        }

        /// <summary>
        /// A null periodical is stored, so Update blanks the time label, but every other widget
        /// keeps its previous content. multiplayer selects which award is looked up and which
        /// award-type sprite is shown.
        /// </summary>
        public void ConfigureWithPeriodical(Periodical periodical, bool multiplayer)
        {
            this.Periodical = periodical;

            if (periodical != null)
            {
                // Only the first villain, hero and environment of the scenario are used.
                string villainIdentifier = periodical.Scenario.Villains.FirstOrDefault();
                IEnumerable<string> heroIdentifiers = periodical.Scenario.Heroes;
                IEnumerable<string> environmentIdentifiers = periodical.Scenario.Environments;

                if (TitleLabel != null)
                {
                    TitleLabel.text = periodical.Title;

                    if (villainIdentifier != null)
                    {
                        // Color the title with the villain's colors
                        DeckDefinition deckDefinition = DeckDefinitionCache.GetDeckDefinition(villainIdentifier);
                        if (deckDefinition != null)
                        {
                            // Defaults to the deck's first card definition. A scenario variant for
                            // this villain replaces it with the promo definition whose
                            // PromoIdentifier matches; an unknown promo logs a warning and keeps
                            // the default.
                            CardDefinition cardDefinition = deckDefinition.CardDefinitions.First();

                            if (periodical.Scenario.Variants.ContainsKey(villainIdentifier))
                            {
                                // Use variant instead
                                string promoIdentifier = periodical.Scenario.Variants[villainIdentifier];
                                CardDefinition promoDef = deckDefinition.PromoCardDefinitions.Where(d => d.PromoIdentifier == promoIdentifier).FirstOrDefault();
                                if (promoDef != null)
                                {
                                    cardDefinition = promoDef;
                                }
                                else
                                {
                                    Debug.LogWarning("Promo card not found: " + promoIdentifier);
                                }
                            }

                            string color = cardDefinition.BackgroundColor;

                            // The card's hex BackgroundColor becomes the lower gradient color.
                            TitleLabel.gradientBottom = HexColor.HexToRGB(color);

                            if (DescriptionSprite != null)
                            {
                            }
                        }
                        else
                        {
                            Debug.LogWarning("Could not load deck: " + villainIdentifier);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Villain is null!");
                    }

                    // Same lookup as for the villain, feeding the upper gradient color.
                    string heroIdentifier = heroIdentifiers.FirstOrDefault();
                    if (heroIdentifier != null)
                    {
                        // Color the title with the heroes's colors
                        DeckDefinition deckDefinition = DeckDefinitionCache.GetDeckDefinition(heroIdentifier);
                        if (deckDefinition != null)
                        {
                            CardDefinition cardDefinition = deckDefinition.CardDefinitions.First();

                            if (periodical.Scenario.Variants.ContainsKey(heroIdentifier))
                            {
                                // Use variant instead
                                string promoIdentifier = periodical.Scenario.Variants[heroIdentifier];
                                CardDefinition promoDef = deckDefinition.PromoCardDefinitions.Where(d => d.PromoIdentifier == promoIdentifier).FirstOrDefault();
                                if (promoDef != null)
                                {
                                    cardDefinition = promoDef;
                                }
                                else
                                {
                                    Debug.LogWarning("Promo card not found: " + promoIdentifier);
                                }
                            }

                            string color = cardDefinition.BackgroundColor;
                            TitleLabel.gradientTop = HexColor.HexToRGB(color);
                        }
                        else
                        {
                            Debug.LogWarning("Could not load deck: " + heroIdentifier);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("First hero is null!");
                    }
                }

                if (DescriptionLabel != null)
                {
                    DescriptionLabel.text = periodical.Description;
                }

                // With no villain this becomes "Character", and the variant lookup and the large
                // villain art below are skipped.
                string fullCharacterIdentifier = villainIdentifier + "Character";
                // A scenario variant value is used directly as the character identifier, in place
                // of the villain identifier plus "Character".
                if (villainIdentifier != null && periodical.Scenario.Variants.ContainsKey(villainIdentifier))
                {
                    // Use variant instead
                    fullCharacterIdentifier = periodical.Scenario.Variants[villainIdentifier];
                }

                if (villainIdentifier != null && LargeVillainTexture != null)
                {
                    // Loads the plain layer and the effects layer of the villain's start-of-game
                    // art for the chosen character.
                    ResourceHelper.LoadVillainStartOfGameTexture(this.LargeVillainTexture, villainIdentifier, fullCharacterIdentifier, false);
                    ResourceHelper.LoadVillainStartOfGameTexture(this.LargeVillainEffectsTexture, villainIdentifier, fullCharacterIdentifier, true);

                    // Hide the small version if we show the large one
                    if (SmallVillainSprite != null)
                    {
                        // The small sprite is shown only if the large texture got no main texture.
                        SmallVillainSprite.gameObject.SetActive(LargeVillainTexture.mainTexture == null);
                    }
                }

                if (SmallVillainSprite != null)
                {
                    // The sprite name is assigned whether or not the sprite is shown.
                    SmallVillainSprite.spriteName = fullCharacterIdentifier;
                }

                // With no environment, the environment widgets keep whatever they showed before.
                string environmentIdentifier = environmentIdentifiers.FirstOrDefault();
                if (environmentIdentifier != null)
                {
                    if (LargeEnvironmentTexture != null)
                    {
                        ResourceHelper.LoadEnvironmentStartOfGameTexture(this.LargeEnvironmentTexture, environmentIdentifier);

                        // Hide the small version if we show the large one
                        if (SmallEnvironmentSprite != null)
                        {
                            SmallEnvironmentSprite.gameObject.SetActive(LargeEnvironmentTexture.mainTexture == null);
                        }
                    }

                    if (SmallEnvironmentSprite != null)
                    {
                        // The sprite name is the environment identifier plus "Environment".
                        SmallEnvironmentSprite.spriteName = environmentIdentifier + "Environment";
                    }
                }

                // Awards are looked up by the periodical's ObjectId and by single-player or
                // multiplayer mode; every award widget is hidden when the result is None.
                ScenarioManager.PeriodicalAward award = ScenarioManager.GetAwardForPeriodical(periodical.ObjectId, multiplayer);
                if (AwardOverlaySprite != null)
                {
                    AwardOverlaySprite.gameObject.SetActive(award != ScenarioManager.PeriodicalAward.None);
                    // The overlay sprite is named after the award enum value.
                    AwardOverlaySprite.spriteName = award.ToString();
                }
                if (AwardColorSprite != null)
                {
                    AwardColorSprite.gameObject.SetActive(award != ScenarioManager.PeriodicalAward.None);
                    AwardColorSprite.color = ScenarioManager.GetColorForAward(award);
                }
                if (AwardLabel != null)
                {
                    AwardLabel.gameObject.SetActive(award != ScenarioManager.PeriodicalAward.None);
                    AwardLabel.text = ScenarioManager.GetTitleForAward(award);
                }
                if (AwardTypeSprite != null)
                {
                    AwardTypeSprite.gameObject.SetActive(award != ScenarioManager.PeriodicalAward.None);
                    // The type sprite shows which mode the award belongs to.
                    AwardTypeSprite.spriteName = multiplayer ? "MultiplayerGame" : "SinglePlayerGame";
                }

                if (AdvancedIndicator != null)
                {
                    // Shown only for scenarios marked Advanced.
                    AdvancedIndicator.gameObject.SetActive(periodical.Scenario.Advanced);
                }
            }
        }
    }
}
