/*
 * Abstract base for Chairman deck cards that need to refer to The Chairman and The Operative.
 * Subclasses use these two properties in their damage conditions.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.PlagueRat;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
    public abstract class ChairmanOperativeCardController : CardController
    {
        public ChairmanOperativeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public Card TheChairmanCharacterCard
        {
            get { return this.CharacterCard; }
        }

        public Card TheOperativeCharacterCard
        {
            // Looked up by identifier on every access and never cached, so each call searches this
            // turn taker's cards again.
            get { return this.TurnTaker.GetCardByIdentifier("TheOperative"); }
        }
    }
}
