/*
 * Holds expiry criteria tied to one card. The criteria count as set only once Card is assigned,
 * and the predicate matches cards equal to it under ==.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class CardDestroyedExpiryCriteria : ICriteria<Card>
    {
        public CardDestroyedExpiryCriteria()
        {
        }

        public Card Card { get; set; }

        public bool HasCriteria
        {
            get
            {
                return Card != null;
            }
        }

        public Func<Card, bool> GetExpression()
        {
            // The delegate reads Card each time it is called, so assigning a new Card later
            // changes what it matches.
            return delegate(Card card)
            {
                return card == Card;
            };
        }
    }
}
