/*
 * At each end of the villain turn the villain character deals 2 projectile damage to the hero
 * character card with the most cards in play. Since the source is the character card, effects that
 * raise its damage, such as Charged Attacks, apply, turning 2 into 3.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class CustomHandCannonCardController : CardController
    {
        public CustomHandCannonCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, CharacterCard, (Card c) => c.IsHero && c.IsCharacter, TargetType.MostCardsInPlay, 2, DamageType.Projectile);
        }
    }
}
