/*
 * Sets this instrument's first ability, keyed "perform", to filter rhythm cards and its second,
 * keyed "accompany", to the wider set of rhythm or harmony cards.
 */
using Handelabra.Sentinels.Engine.Controller.TheArgentAdept;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
    public class XusBellCardController : InstrumentCardController
    {

        public XusBellCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }


        protected override void SetupInstrument()
        {
            FirstAbilityKey = "perform";
            FirstAbilityCriteria = new LinqCardCriteria((card) => card.IsRhythm, "rhythm cards");
            SecondAbilityKey = "accompany";
            // Any card flagged rhythm, harmony or both matches this slot.
            SecondAbilityCriteria = new LinqCardCriteria((card) => card.IsRhythm || card.IsHarmony, "rhythm or harmony cards");
        }
    }
}
