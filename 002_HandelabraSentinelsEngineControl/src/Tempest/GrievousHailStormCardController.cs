/*
 * Playing the card does nothing. Its power has the character card deal 2 cold damage to the
 * targets that match a non-hero predicate.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
    public class GrievousHailStormCardController : CardController
    {
        public GrievousHailStormCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The predicate rejects every hero card, so neither the dealer nor any other hero is
            // damaged by this power.
            IEnumerator dealDamageE = DealDamage(CharacterCard, (Card card) => !card.IsHero, 2, DamageType.Cold);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
        }
    }
}
