/*
 * Sets this instrument's first ability, keyed "perform", to filter melody cards and its second,
 * keyed "accompany", to filter harmony cards, filling in fields inherited from
 * InstrumentCardController.
 */
using Handelabra.Sentinels.Engine.Controller.TheArgentAdept;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
    public class EydisarsHornCardController : InstrumentCardController
    {

        public EydisarsHornCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }


        protected override void SetupInstrument()
        {
            FirstAbilityKey = "perform";
            FirstAbilityCriteria = new LinqCardCriteria((card) => card.IsMelody, "melody");
            SecondAbilityKey = "accompany";
            SecondAbilityCriteria = new LinqCardCriteria((card) => card.IsHarmony, "harmony");
        }
    }
}
