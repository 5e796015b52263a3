/*
 * Sets the inherited ability keys and card filters so this instrument's first ability, keyed
 * "accompany", targets rhythm cards and its second, keyed "perform", targets melody cards.
 */
using Handelabra.Sentinels.Engine.Controller.TheArgentAdept;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
    public class AkpunkusDrumCardController : InstrumentCardController
    {

        public AkpunkusDrumCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        protected override void SetupInstrument()
        {
            FirstAbilityKey = "accompany";
            // The lambda does the filtering; the string is only its text label.
            FirstAbilityCriteria = new LinqCardCriteria((card) => card.IsRhythm, "rhythm");
            SecondAbilityKey = "perform";
            SecondAbilityCriteria = new LinqCardCriteria((card) => card.IsMelody, "melody");
        }
    }
}
