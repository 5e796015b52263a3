namespace Handelabra.Sentinels.Engine.Model
{
    using System;
    using System.Linq.Expressions;
    using Handelabra.Sentinels.Engine.Controller;

    [Serializable]
    public class CardMovedExpiryCriteria : ICriteria<Card, Location, Location>
    {
        public CardMovedExpiryCriteria()
        {
        }

        public Card Card { get; set; }

        public bool FromInPlay { get; set; }

        public bool ToOutOfPlay { get; set; }

        /// <summary>
        /// HasCriteria looks only at Card, so with Card null the criteria reports none even when
        /// FromInPlay or ToOutOfPlay is set.
        /// </summary>
        public bool HasCriteria
        {
            get { return Card != null; }
        }

        public Func<Card, Location, Location, bool> GetExpression()
        {
            return (card, origin, destination) =>
            {
                // Each enabled check ANDs into this, so with no property set every move matches
                // and expiry happens on any card move.
                bool returnValue = true;

                // it must be this card
                if (Card != null)
                {
                    returnValue &= (Card == card);
                }
                // if expiry is from in play, then it can only expire if it moved from in play
                if (FromInPlay)
                {
                    // A card moving from under another card does not count as leaving play.
                    returnValue &= origin.IsInPlayAndNotUnderCard;
                }

                // if expiry is to out of play, then it can only expire if it moved to out of play
                if (ToOutOfPlay)
                {
                    // A move to a spot under a card counts as going out of play.
                    returnValue &= !destination.IsInPlayAndNotUnderCard;
                }

                return returnValue;
            };
        }
    }
}
