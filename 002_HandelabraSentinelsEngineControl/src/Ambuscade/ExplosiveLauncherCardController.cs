/*
 * At each end of the villain turn the villain character deals 3 fire damage to all hero targets.
 * Playing the card does nothing, so the damage starts at the first end of turn with it in play.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class ExplosiveLauncherCardController : CardController
    {
        public ExplosiveLauncherCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, CharacterCard, (Card c) => c.IsHero, TargetType.All, 3, DamageType.Fire);
        }
    }
}
