/*
 * Card controller that registers one trigger raising by 1 any damage dealt to a hero target. Its
 * Play step yields at once, so the card's effect comes only from that trigger.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class FirstLieutenantVyktorCardController : CardController
    {
        public FirstLieutenantVyktorCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Increase damage dealt to heroes by 1
            AddIncreaseDamageTrigger((DealDamageAction d) => d.Target.IsHero, 1);
        }

        public override IEnumerator Play()
        {
            yield break;
        }
    }
}
