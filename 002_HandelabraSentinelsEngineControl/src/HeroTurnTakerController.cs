/*
 * Wraps a hero turn taker for the controller layer. The two capability checks ask the
 * GameController whether a draw or power-use action is allowed for this controller. Hand queries,
 * incapacitation status and putting cards in hand pass straight through to the underlying turn
 * taker, cast to HeroTurnTaker.
 */
using System;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller
{
    public class HeroTurnTakerController : TurnTakerController
    {
        public HeroTurnTakerController(TurnTaker turnTaker, GameController gameController) : base(turnTaker, gameController)
        {
        }

        public bool CanDrawCards
        {
            get
            {
                // The check is keyed only on the action type and this controller; no card or count
                // is passed.
                return GameController.CanPerformAction<DrawCardAction>(this);
            }
        }

        public bool CanUsePowers
        {
            get
            {
                return GameController.CanPerformAction<UsePowerAction>(this);
            }
        }

        public bool HasCardsInHand
        {
            get
            {
                return HeroTurnTaker.HasCardsInHand;
            }
        }

        public int NumberOfCardsInHand
        {
            get
            {
                return HeroTurnTaker.NumberOfCardsInHand;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the constructor received a non-hero TurnTaker,
        /// so that failure surfaces at first use rather than at construction.
        /// </summary>
        public HeroTurnTaker HeroTurnTaker
        {
            get
            {
                return (HeroTurnTaker)this.TurnTaker;
            }
        }

        public bool IsIncapacitatedOrOutOfGame
        {
            get
            {
                return HeroTurnTaker.IsIncapacitatedOrOutOfGame;
            }
        }

        public void PutInHand(Card card)
        {
            HeroTurnTaker.PutInHand(card);
        }

        /// <summary>
        /// The predicate is passed on unchanged; HeroTurnTaker decides which cards it is tested
        /// against.
        /// </summary>
        public bool HasCardsWhere(Func<Card, bool> cardCriteria)
        {
            return HeroTurnTaker.HasCardsWhere(cardCriteria);
        }
    }
}
