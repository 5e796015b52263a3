/*
 * Sets both of this instrument's abilities, "perform" then "accompany", to filter harmony cards,
 * using fields inherited from InstrumentCardController.
 */
using Handelabra.Sentinels.Engine.Controller.TheArgentAdept;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
    public class MusaragnisHarpCardController : InstrumentCardController
    {

        public MusaragnisHarpCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }


        protected override void SetupInstrument()
        {
            FirstAbilityKey = "perform";
            FirstAbilityCriteria = new LinqCardCriteria((card) => card.IsHarmony, "harmony");
            // Unlike DrakesPipesCardController, the two keys differ here, and the same-card and
            // minimum-activation flags keep their base defaults.
            SecondAbilityKey = "accompany";
            SecondAbilityCriteria = new LinqCardCriteria((card) => card.IsHarmony, "harmony");
        }
    }
}
