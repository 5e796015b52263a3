/*
 * Serializable bundle of optional card filters. GetExpression turns it into a predicate, and text
 * helpers describe it in card-rule wording. Each filter left null is ignored and every set filter
 * must match, so a criteria with nothing set accepts every card. ToString chooses one phrase by a
 * fixed precedence. The From/By/To/IsAre helpers build on ToString and IsSingular to form phrases
 * that the status effects' descriptions use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class CardCriteria : ICriteria<Card>
    {
        public CardCriteria()
        {

        }

        /// <summary>
        /// Reports whether any of the listed filters is set. GetExpression does not consult it and
        /// checks each filter on its own.
        /// </summary>
        public bool HasCriteria { get { return IsCharacter != null || IsEnvironment != null || IsHero != null || IsOneOfTheseCards != null || IsSpecificCard != null || IsTarget != null || IsVillain != null || HasAnyOfTheseKeywords != null || OwnedBy != null || IsInPlayAndNotUnderCard != null; } }
        public bool? IsCharacter { get; set; }
        public bool? IsEnvironment { get; set; }
        public bool? IsHero { get; set; }
        public bool? IsTarget { get; set; }
        /// <summary>
        /// Matched by list membership, so an empty non-null list matches no card.
        /// </summary>
        public List<Card> IsOneOfTheseCards { get; set; }
        public Card IsSpecificCard { get; set; }
        public Card IsNotSpecificCard { get; set; }
        public bool? IsVillain { get; set; }
        /// <summary>
        /// A card matches if its definition has at least one of these keywords, so an empty
        /// non-null list matches none.
        /// </summary>
        public List<string> HasAnyOfTheseKeywords { get; set; }
        public TurnTaker OwnedBy { get; set; }
        public bool? IsInPlayAndNotUnderCard { get; set; }

        public Func<Card, bool> GetExpression()
        {
            // The lambda reads the properties when it is invoked, not when GetExpression is
            // called, so later changes to this criteria change the predicate's results.
            return card =>
            {
                // Starts true and ANDs in each set filter. Example: with IsHero = true and
                // IsTarget = true, a hero card that is not a target fails at the IsTarget step.
                bool result = true;
                if (IsHero != null)
                {
                    // Comparing a bool to a bool? keeps the check exact, so IsHero = false matches
                    // only non-hero cards.
                    result &= card.IsHero == IsHero;
                }
                if (IsVillain != null)
                {
                    result &= card.IsVillain == IsVillain;
                }
                if (IsEnvironment != null)
                {
                    result &= card.IsEnvironment == IsEnvironment;
                }
                if (IsCharacter != null)
                {
                    result &= card.IsCharacter == IsCharacter;
                }
                if (IsSpecificCard != null)
                {
                    result &= (card == IsSpecificCard);
                }
                if (IsNotSpecificCard != null)
                {
                    result &= (card != IsNotSpecificCard);
                }
                if (IsOneOfTheseCards != null)
                {
                    result &= IsOneOfTheseCards.Contains(card);
                }
                if (IsTarget != null)
                {
                    result &= card.IsTarget == IsTarget;
                }
                if (HasAnyOfTheseKeywords != null)
                {
                    result &= HasAnyOfTheseKeywords.Any(s => card.Definition.Keywords.Contains(s));
                }
                if (OwnedBy != null)
                {
                    result &= card.Owner == OwnedBy;
                }
                if (IsInPlayAndNotUnderCard != null)
                {
                    result &= card.IsInPlayAndNotUnderCard == IsInPlayAndNotUnderCard;
                }

                return result;
            };
        }

        public override string ToString()
        {
            string shortHandRef;
            // Precedence is specific card, then card list, then keywords, then the
            // hero/villain/environment phrase. Lower filters are ignored once a higher one is set.
            if (this.IsSpecificCard != null)
            {
                return this.IsSpecificCard.Title;
            }
            else if (this.IsOneOfTheseCards != null)
            {
                return this.IsOneOfTheseCards.Select(c => c.Title).ToRecursiveString(" or ");
            }
            else if (this.HasAnyOfTheseKeywords != null)
            {
                // Any non-null IsInPlayAndNotUnderCard value, true or false, appends " in play".
                string inPlay = this.IsInPlayAndNotUnderCard == null ? string.Empty : " in play";
                return this.HasAnyOfTheseKeywords.ToCommaList() + " cards" + inPlay;
            }
            else
            {
                string ofHeroOrCharacter = " ";
                // "targets" is used whenever IsTarget is set, whatever its value.
                string targetsOrCards = this.IsTarget != null ? "targets" : "cards";
                if (this.IsCharacter != null)
                {
                    // A false IsCharacter keeps the plain single space, so no "non-character"
                    // wording is produced.
                    if (this.IsCharacter.Value)
                    {
                        ofHeroOrCharacter = " character ";
                    }
                }
                // IsHero outranks IsVillain, which outranks IsEnvironment. Example: IsHero = true
                // and IsCharacter = true with IsTarget unset gives "hero character cards".
                if (this.IsHero != null)
                {
                    shortHandRef = this.IsHero.Value ? "hero" + ofHeroOrCharacter + targetsOrCards : "non-Hero" + ofHeroOrCharacter + targetsOrCards;
                }
                else if (this.IsVillain != null)
                {
                    shortHandRef = this.IsVillain.Value ? "villain" + ofHeroOrCharacter + targetsOrCards : "non-villain" + ofHeroOrCharacter + targetsOrCards;
                }
                else
                {
                    if (this.IsEnvironment != null)
                    {
                        shortHandRef = this.IsEnvironment.Value ? "environment" + ofHeroOrCharacter + targetsOrCards : "non-environment" + ofHeroOrCharacter + targetsOrCards;
                    }
                    else
                    {
                        // With none of these set, the result is just "cards" or "targets". "cards"
                        // is the exact value the From/By/To helpers treat as unqualified.
                        shortHandRef = targetsOrCards;
                    }
                }
            }

            return shortHandRef;
        }

        /// <summary>
        /// Singular when the criteria names one card to match or to exclude. IsOneOfTheseCards and
        /// every other filter count as plural.
        /// </summary>
        public bool IsSingular()
        {
            if (IsSpecificCard != null || IsNotSpecificCard != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns empty for the unqualified "cards" text. Otherwise it pads the phrase with
        /// spaces, e.g. " from hero targets ", and the status effects trim the doubled spaces
        /// afterward.
        /// </summary>
        public string FromWhoString()
        {
            if (ToString() == "cards")
            {
                return string.Empty;
            }
            else
            {
                return " from " + ToString() + " ";
            }
        }

        public string ByWhoString()
        {
            if (ToString() == "cards")
            {
                return string.Empty;
            }
            else
            {
                return " by " + ToString() + " ";
            }
        }

        public string ToWhoString()
        {
            if (ToString() == "cards")
            {
                return string.Empty;
            }
            else
            {
                return " to " + ToString() + " ";
            }
        }

        public string IsAreString()
        {
            if (IsSingular())
            {
                return "is";
            }
            else
            {
                return "are";
            }
        }
    }
}
