/*
 * Bundles one piece of activatable card text: the turn taker controller, the card controller that
 * holds it, its key, its index, the coroutine that runs it and the card source. All of these are
 * fixed at construction. Only the description is looked up on each read.
 */
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Represents an ability that can be activated for descriptive purposes.
    /// </summary>
    public class ActivatableAbility : IChoosableText
    {
        public ActivatableAbility(TurnTakerController ttc, CardController cardController, string abilityKey, IEnumerator abilityMethod, int abilityIndex, CardSource cardSource)
        {
            this.TurnTakerController = ttc;
            this.CardController = cardController;
            this.AbilityKey = abilityKey;
            this.Method = abilityMethod;
            this.Index = abilityIndex;
            this.CardSource = cardSource;
        }

        public TurnTakerController TurnTakerController { get; private set; }

        public CardController CardController { get; private set; }

        public string AbilityKey { get; private set; }

        public IEnumerator Method { get; private set; }

        public int Index { get; private set; }

        public string Description
        {
            get
            {
                // Looked up from the card by AbilityKey on every read, so a null CardController
                // makes this getter throw.
                return this.CardController.Card.GetActivatableAbilityDescription(this.AbilityKey);
            }
        }

        public CardSource CardSource { get; private set; }
    }
}
