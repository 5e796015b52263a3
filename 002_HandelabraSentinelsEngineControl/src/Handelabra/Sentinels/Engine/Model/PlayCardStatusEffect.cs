/*
 * Holds the base of status effects about playing cards. It pairs a card filter with a turn-taker
 * filter.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class PlayCardStatusEffect : StatusEffect
    {
        public PlayCardStatusEffect()
        {
            // Both criteria are created here and their setters are private, so callers can change
            // these objects but never replace them.
            CardCriteria = new CardCriteria();
            TurnTakerCriteria = new TurnTakerCriteria();
        }

        public CardCriteria CardCriteria { get; private set; }
        public TurnTakerCriteria TurnTakerCriteria { get; private set; }
    }
}
