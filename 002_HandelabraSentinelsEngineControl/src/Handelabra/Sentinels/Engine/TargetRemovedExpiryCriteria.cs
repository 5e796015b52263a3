/*
 * Matches a single card by equality with Card. HasCriteria stays false until a card is set.
 */
using System;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine
{
    [Serializable]
    public class TargetRemovedExpiryCriteria : ICriteria<Card> //must be serializable for save/load mid game to work
    {
        public TargetRemovedExpiryCriteria() { }

        public Card Card { get; set; }

        public bool HasCriteria { get { return Card != null; } }

        public Func<Card, bool> GetExpression()
        {
            // The lambda reads Card each time it runs, so a later change to Card changes what
            // matches.
            return card => card == Card;
        }
    }
}
