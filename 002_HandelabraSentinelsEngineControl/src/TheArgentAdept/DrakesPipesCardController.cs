/*
 * Configures an instrument whose two abilities are both keyed "perform" and both filter for melody
 * cards, with labels telling the first melody from the other.
 */
using Handelabra.Sentinels.Engine.Controller.TheArgentAdept;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
    public class DrakesPipesCardController : InstrumentCardController
    {

        public DrakesPipesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }


        protected override void SetupInstrument()
        {
            FirstAbilityKey = "perform";
            FirstAbilityCriteria = new LinqCardCriteria((card) => card.IsMelody, "melody");
            SecondAbilityKey = "perform";
            SecondAbilityCriteria = new LinqCardCriteria((card) => card.IsMelody, "other melody");
            // Of the instruments here, only this one sets these two flags; the rest keep the base
            // defaults.
            AllowSameCardTwice = false;
            AllowLessThanTwoActivations = true;
        }
    }
}
