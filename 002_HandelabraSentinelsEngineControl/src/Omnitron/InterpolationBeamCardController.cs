/*
 * Adds a reaction to the component triggers: after each successful card draw, while the character
 * card is in play, that character card deals 1 energy damage to the drawing hero's character card.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class InterpolationBeamCardController : ComponentCardController
    {
        public InterpolationBeamCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Calling the base first keeps the triggers ComponentCardController registers. Without
            // this call, only the draw trigger below would be added.
            base.AddTriggers();
            this.AddTrigger((DrawCardAction drawCard) => drawCard.IsSuccessful && CharacterCard.IsInPlay, this.DealDamageResponse, TriggerType.DealDamage, TriggerTiming.After);
        }

        private IEnumerator DealDamageResponse(DrawCardAction drawCard)
        {
            // The source is the character card, not this component card.
            IEnumerator dealDamageE = base.DealDamage(this.CharacterCard, drawCard.HeroTurnTaker.CharacterCard, 1, DamageType.Energy, false, false);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageE);
            } else
            {
                base.GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
        }
    }
}
