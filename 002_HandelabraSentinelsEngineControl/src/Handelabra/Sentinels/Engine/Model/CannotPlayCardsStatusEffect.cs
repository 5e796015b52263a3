/*
 * Defines a play-card status effect that keeps matching turn takers from playing matching cards.
 */
using System;
namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class CannotPlayCardsStatusEffect : PlayCardStatusEffect
    {
        public CannotPlayCardsStatusEffect() : base()
        {
        }

        public override string ToString()
        {
            // Uses the CardCriteria and TurnTakerCriteria created by the PlayCardStatusEffect
            // constructor.
            return string.Format("{0} cannot play {1}.", this.TurnTakerCriteria, this.CardCriteria).TrimExtraSpaces();
        }
    }
}
