/*
 * Bundles a CardController with flags that describe how an effect originates, and reads the card,
 * game controller and turn-taker controllers through that controller. The flags are set once in
 * the constructor and have private setters, so an instance does not change after creation.
 * DealDamageAction and the damage modifiers hold one to tell which card caused an action.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class CardSource
    {
        /// <summary>
        /// Only the controller is required; the three flags default to unset, false and false.
        /// </summary>
        public CardSource(CardController cardController, bool? isFlipped = null, bool isForStatusEffect = false, bool canPerformActionsFromOtherSide = false)
        {
            this.CardController = cardController;
            this.IsFlipped = isFlipped;
            this.IsForStatusEffect = isForStatusEffect;
            this.CanPerformActionsFromOtherSide = canPerformActionsFromOtherSide;
        }

        /// <summary>
        /// Returns null rather than throwing when no CardController was supplied; GameController,
        /// HeroTurnTakerController and TurnTakerController below follow the same rule.
        /// </summary>
        public Card Card
        {
            get
            {
                if (this.CardController != null)
                {
                    return this.CardController.Card;
                }
                return null;
            }
        }

        public CardController CardController { get; private set; }

        public GameController GameController
        {
            get
            {
                if (this.CardController != null)
                {
                    return this.CardController.GameController;
                }
                return null;
            }
        }

        public HeroTurnTakerController HeroTurnTakerController
        {
            get
            {
                if (this.CardController != null)
                {
                    return this.CardController.HeroTurnTakerController;
                }
                return null;
            }
        }

        /// <summary>
        /// Nullable, so a caller can leave it unset (the default) as distinct from true or false.
        /// </summary>
        public bool? IsFlipped { get; private set; }

        public bool IsForStatusEffect { get; private set; }

        public TurnTakerController TurnTakerController
        {
            get
            {
                if (this.CardController != null)
                {
                    return this.CardController.TurnTakerController;
                }
                return null;
            }
        }

        public bool CanPerformActionsFromOtherSide { get; private set; }

        public override string ToString()
        {
            return $"[CardSource: CardController={this.CardController}, IsFlipped={IsFlipped}, IsForStatusEffect={IsForStatusEffect}]";
        }
    }
}
