/*
 * Card controller with no play effect. While the card is in play, it takes damage aimed at gunman
 * targets onto itself. At the end of its owner's turn, it plays the top environment card.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883
{
    public class StoutBarrelCardController : CardController
    {
        public StoutBarrelCardController (Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
        
        public override void AddTriggers()
        {
			// Only damage whose target reports IsGunman is redirected to this card. All other
			// damage passes through unchanged.
			AddRedirectDamageTrigger((DealDamageAction dd) => dd.Target.IsGunman, base.Card, false);
            
            base.AddEndOfTurnTrigger(base.TurnTaker, PlayTheTopCardOfTheEnvironmentDeckResponse, TriggerType.PlayCard);
        }
    }
}
