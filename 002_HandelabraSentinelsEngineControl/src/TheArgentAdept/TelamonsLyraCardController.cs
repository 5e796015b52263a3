/*
 * Sets this instrument's first ability, keyed "perform", to filter harmony cards and its second,
 * keyed "accompany", to filter rhythm cards, via fields inherited from InstrumentCardController.
 */
using Handelabra.Sentinels.Engine.Controller.TheArgentAdept;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
    public class TelamonsLyraCardController : InstrumentCardController
    {

        public TelamonsLyraCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }


        protected override void SetupInstrument()
        {
            FirstAbilityKey = "perform";
            FirstAbilityCriteria = new LinqCardCriteria((card) => card.IsHarmony, "harmony");
            SecondAbilityKey = "accompany";
            SecondAbilityCriteria = new LinqCardCriteria((card) => card.IsRhythm, "rhythm");
        }
    }
}
