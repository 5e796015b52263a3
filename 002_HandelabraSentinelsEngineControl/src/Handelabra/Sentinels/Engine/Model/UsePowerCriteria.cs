/*
 * Describes which cards' powers qualify. It builds a predicate from up to three optional card
 * filters and gives a readable label for the same filters.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
    public class UsePowerCriteria : ICriteria<Card>
    {
        public UsePowerCriteria()
        {

        }

        /// <summary>
        /// Only the two inclusive filters count here. A criteria with just IsNotSpecificCard set
        /// reports no criteria, yet its predicate still excludes that card.
        /// </summary>
        public bool HasCriteria 
        {
            get
            {
                return IsOneOfTheseCards != null || IsSpecificCard != null;
            }
        }

        public List<Card> IsOneOfTheseCards
        {
            get;
            set;
        }

        public Card IsSpecificCard
        {
            get;
            set;
        }

        public Card IsNotSpecificCard
        {
            get;
            set;
        }

        public Card CardSource { get; set; }

        public Func<Card, bool> GetExpression()
        {
            // The returned delegate reads the properties each time it is called, so filters
            // changed later still apply. Set filters are combined with AND and unset ones are
            // ignored. With none set every card passes, while an empty IsOneOfTheseCards list
            // rejects every card.
            return 
                (Card card) => 
                {
                    bool returnValue = true;

                    if (IsSpecificCard != null)
                        returnValue &= card == IsSpecificCard;
                    if (IsNotSpecificCard != null)
                        returnValue &= card != IsNotSpecificCard;
                    if (IsOneOfTheseCards != null)
                        returnValue &= IsOneOfTheseCards.Contains(card);

                    return returnValue;
                };
        }

        public override string ToString()
        {
            // IsSpecificCard takes precedence over the list, and IsNotSpecificCard never appears
            // in the label. With no inclusive filter set, the label is just "powers".
            if (IsSpecificCard != null)
                return IsSpecificCard.Title;
            else if (IsOneOfTheseCards != null)
                return IsOneOfTheseCards.Select(c => c.Title).ToRecursiveString(" or ");
            else
                return "powers";
        }
    }
}
